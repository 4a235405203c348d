/*
 * Table entity for one region, holding an ID, a center point, a WKT string and a byte array for a
 * serialized shape, on top of the keys from TableServiceEntity. For binary serialization,
 * GetObjectData writes every public instance property by name through reflection. The
 * serialization constructor sets each stored entry back onto the property of the same name, so the
 * two stay in step only while every entry name matches a public settable property.
 */
#region Using Directives

using System;
using System.Reflection;
using System.Runtime.Serialization;
using Microsoft.WindowsAzure.StorageClient;

#endregion

namespace FENNELIN.Regions
{
    [Serializable]
    public class RegionsModel : TableServiceEntity, ISerializable
    {
        private int _regionID;
        private double _centerLatY;
        private double _centerLngX;
        private string _wkt;
        private byte[] _serializedShape;

        #region Table Methods

        /// <summary>
        /// Read in Source.cs looks rows up by partition key and by a row key equal to the decimal
        /// text of RegionID.
        /// </summary>
        public RegionsModel(string partitionKey, string rowKey) : base(partitionKey, rowKey) {}

        /// <summary>
        /// The table service client needs a public parameterless constructor to create entities
        /// from query results.
        /// </summary>
        public RegionsModel() {}

        #endregion
        #region Properties

        public int RegionID
        {
            get { return _regionID; }
            set { _regionID = value; }
        }

        public double CenterLatY
        {
            get { return _centerLatY; }
            set { _centerLatY = value; }
        }

        public double CenterLngX
        {
            get { return _centerLngX; }
            set { _centerLngX = value;}
        }

        public string WKT
        {
            get { return _wkt; }
            set { _wkt = value; }
        }

        public byte[] SerializedShape
        {
            get { return _serializedShape; }
            set { _serializedShape = value; }
        }

        #endregion

        #region ISerializable Members

        public RegionsModel(SerializationInfo info, StreamingContext ctxt)
        {

            //Get the values from info and assign them to the appropriate properties
            SerializationEntry entry;
            PropertyInfo property;

            var entries = info.GetEnumerator();
            while (entries.MoveNext())
            {
                entry = entries.Current;
                // An entry whose name has no public property on the runtime type leaves property
                // null, and the next line then throws.
                property = GetType().GetProperty(entry.Name);
                property.SetValue(this, entry.Value, null);
            }
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {

            // This includes the inherited PartitionKey, RowKey and Timestamp, so they are written
            // and restored as well.
            var serializationProperties = typeof (RegionsModel).GetProperties(BindingFlags.Public | BindingFlags.Instance);

            foreach (var property in serializationProperties)
            {
                info.AddValue(property.Name, property.GetValue(this, null));
            }
        }
        #endregion
    }
}
