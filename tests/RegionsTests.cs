/*
 * Exercises RegionsSource and AzureTableInitialization against the local development storage
 * emulator, and round-trips RegionsModel through BinaryFormatter. xUnit builds a new instance for
 * each test, so the constructor resets IsCloudApplication and the setting name before each one.
 * Put writes fixtures straight to the Regions table, and AssertSame compares every field.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using FENNELIN.Regions;
using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Table;
using Xunit;

namespace FENNELIN.Regions.Tests
{
    // One class, so that the tests of AzureTableInitialization's static settings never run in parallel.
    public class RegionsTests
    {
        private const string SettingName = "RegionsTestsConnectionString";

        public RegionsTests()
        {
            // The emulator connection string is placed in the environment under the setting's
            // name.
            Environment.SetEnvironmentVariable(SettingName, "UseDevelopmentStorage=true");
            AzureTableInitialization.IsCloudApplication = true;
            AzureTableInitialization.SetAzureTableContextDefaults(SettingName);
        }

        /// <summary>
        /// Every field derives from regionID, so a fixture rebuilt later compares equal: 3 gives
        /// RowKey "3", CenterLatY 3.25, CenterLngX -3.5, WKT POINT (3 1) and shape bytes 1, 3.
        /// </summary>
        private static RegionsModel Region(string partitionKey, int regionID)
        {
            return new RegionsModel(partitionKey, regionID.ToString())
            {
                RegionID = regionID,
                CenterLatY = regionID + 0.25,
                CenterLngX = -regionID - 0.5,
                WKT = "POINT (" + regionID + " 1)",
                SerializedShape = new byte[] { 1, (byte)regionID }
            };
        }

        private static void Put(params RegionsModel[] regions)
        {
            var table = CloudStorageAccount.DevelopmentStorageAccount.CreateCloudTableClient().GetTableReference("Regions");
            table.CreateIfNotExists();
            foreach (var region in regions)
            {
                // InsertOrReplace lets the tests rerun against an emulator that still holds rows
                // from earlier runs without a conflict on existing keys.
                table.Execute(TableOperation.InsertOrReplace(region));
            }
        }

        private static void AssertSame(RegionsModel expected, RegionsModel actual)
        {
            Assert.Equal(expected.PartitionKey, actual.PartitionKey);
            Assert.Equal(expected.RowKey, actual.RowKey);
            Assert.Equal(expected.RegionID, actual.RegionID);
            Assert.Equal(expected.CenterLatY, actual.CenterLatY);
            Assert.Equal(expected.CenterLngX, actual.CenterLngX);
            Assert.Equal(expected.WKT, actual.WKT);
            Assert.Equal(expected.SerializedShape, actual.SerializedShape);
        }

        [Fact]
        public void ReadGivesEveryRegionOfOnePartition()
        {
            Put(Region("north", 1), Region("north", 2), Region("south", 3));

            // Sorting by RegionID keeps the index checks below independent of the order in which
            // rows arrive.
            var regions = new RegionsSource().Read("north").OrderBy(r => r.RegionID).ToList();

            Assert.Equal(2, regions.Count);
            AssertSame(Region("north", 1), regions[0]);
            AssertSame(Region("north", 2), regions[1]);
            // A partition with no rows is expected to read as null, not as an empty sequence.
            Assert.Null(new RegionsSource().Read(""));
        }

        [Fact]
        public void ReadGivesOneRegionOrNull()
        {
            Put(Region("east", 4), Region("east", 5), Region("west", 4));

            // The west row shares ID 4, so the partition check inside AssertSame shows the lookup
            // keeps to the given partition.
            AssertSame(Region("east", 4), new RegionsSource().Read("east", 4));
            Assert.Null(new RegionsSource().Read("east", 6));
        }

        [Fact]
        public void GetAccountFollowsTheSettings()
        {
            AzureTableInitialization.SetAzureTableContextDefaults(null);
            Assert.Null(AzureTableInitialization.GetAccount());

            AzureTableInitialization.SetAzureTableContextDefaults(SettingName);
            AzureTableInitialization.IsCloudApplication = false;
            AzureTableInitialization.AccountName = "fennelin";
            // The key must be valid Base64 for the storage credentials to accept it, and the
            // expected endpoint uses HTTPS.
            AzureTableInitialization.AccountKey = Convert.ToBase64String(new byte[] { 1, 2, 3 });
            Assert.Equal(new Uri("https://fennelin.table.core.windows.net/"), AzureTableInitialization.GetAccount().TableEndpoint);
        }

        [Fact]
        public void RegionsModelSurvivesBinarySerialization()
        {
            var region = Region("north", 7);
            var formatter = new BinaryFormatter();
            var stream = new MemoryStream();

            formatter.Serialize(stream, region);
            stream.Position = 0;

            AssertSame(region, (RegionsModel)formatter.Deserialize(stream));
        }
    }
}
