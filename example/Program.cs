/*
 * Reads regions through RegionsSource after setting the table context defaults, then prints each
 * region found as one tab-separated line of ID, center latitude, center longitude and WKT.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FENNELIN.Regions;

namespace FENNELIN.Regions.Example
{
    // Prints the regions of a partition, or one region of it: RegionsExample.exe PARTITION [REGION_ID]
    public class Program
    {
        public static void Main(string[] args)
        {
            AzureTableInitialization.SetAzureTableContextDefaults("DataConnectionString");
            var source = new RegionsSource();

            IEnumerable<RegionsModel> regions;
            if (args.Length > 1)
            {
                var region = source.Read(args[0], int.Parse(args[1]));
                // Wrapping the single region in an array lets one print loop serve both lookups,
                // and a null result stays null for the check below.
                regions = region == null ? null : new[] { region };
            }
            else
            {
                regions = source.Read(args.Length > 0 ? args[0] : null);
            }

            // Catches both a null result and an empty sequence.
            if (regions == null || !regions.Any())
            {
                Console.WriteLine("No region found.");
                return;
            }

            foreach (var region in regions)
            {
                Console.WriteLine("{0}\t{1}\t{2}\t{3}", region.RegionID, region.CenterLatY, region.CenterLngX, region.WKT);
            }
        }
    }
}
