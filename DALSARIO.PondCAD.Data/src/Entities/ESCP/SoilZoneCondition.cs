/*
 * Groups the soil rows of one zone with the zone's area. Data matches these groups to trapping
 * zone rows by Zone and sums the yields of their rows. The Zone object made in the constructor is
 * kept and filled when loading, and the rows are read into the get-only list.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.Library.Serialization;

namespace DALSARIO.PondCAD.Data.Entities.ESCP
{
    /// <summary>
    /// Class 'SoilZoneCondition' for Entities.ESCP.
    /// </summary>
    public class SoilZoneCondition : ObservableObject, IMESSerializable
    {
        /// <summary>
        /// Gets the 'Data' of enity SoilZoneCondition.
        /// </summary>
        public ObservableCollectionEx<SoilData> Data
        {
            get;
        }

        public double Area
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        public Zone Zone
        {
            get { return Get<Zone>(); }
            set { Set(value); }
        }

        /// <summary>
        /// The default is an unnamed zone with area 0.
        /// </summary>
        public SoilZoneCondition() : this(new Zone(string.Empty), 0.0)
        {
        }

        public SoilZoneCondition(Zone zone, double area)
        {
            Zone = zone;
            Area = area;
            Data = new ObservableCollectionEx<SoilData>();
        }

        #region Implementation of IMESSerializable

        public uint Version
        {
            get
            {
                return 1;
            }
        }

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(Zone);
            writer.Write(Area);
            writer.Write(Data);
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            // Reads into the existing Zone object instead of replacing it, so anything holding
            // that object sees the loaded name.
            reader.ReadObject(Zone);
            Area = reader.ReadDouble();
            reader.ReadListIntoCollection(this.Data);
        }
        #endregion
    }
}
