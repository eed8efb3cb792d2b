/*
 * Holds one sub-area of a development as a land-use label, an area and a runoff coefficient, all
 * change-notifying, and writes them to and reads them from the serializer in one fixed order.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;

namespace DALSARIO.PondCAD.Data.Entities.Catchment
{
    public class Catchment : ObservableObject, IMESSerializable
    {
        /// <summary>
        /// New catchments start as a 10-unit development area with coefficient 0.9, so their C×A is
        /// 9.
        /// </summary>
        public Catchment()
        {
            LandUse = "Development";
            Area = 10;
            RunoffC = 0.9;
        }

        public string LandUse { get { return Get<string>(); } set { Set(value); } }

        public double Area { get { return Get<double>(); } set { Set(value); } }

        public double RunoffC { get { return Get<double>(); } set { Set(value); } }

        #region IMESSerializable

        public uint Version { get { return 1; } }

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(LandUse);
            writer.Write(Area);
            writer.Write(RunoffC);
        }

        /// <summary>
        /// Reads back in the order Serialize wrote: LandUse, Area, RunoffC.
        /// </summary>
        public void Deserialize(IMESDeserializer reader, uint version)
        {
            LandUse = reader.ReadString();
            Area = reader.ReadDouble();
            RunoffC = reader.ReadDouble();
        }

        #endregion IMESSerializable
    }
}
