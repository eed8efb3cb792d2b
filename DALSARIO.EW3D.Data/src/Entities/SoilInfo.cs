/*
 * Holds one soil layer's mark and depth as observable properties, and writes and reads them
 * through the MES serializer as a string then a double.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data;

namespace DALSARIO.EW3D.Data.Entities
{
    /// <summary>
    /// A soil layer mark with its depth, serialized as version 1.
    /// </summary>
    public class SoilInfo : ObservableObject, IMESSerializable, IMarkedEntity
    {
        public string Mark
        {
            get { return Get<string>("Mark"); }
            set { Set(value, property: "Mark"); }
        }

        public double Depth
        {
            get { return Get<double>("Depth"); }
            set { Set(value, "Depth"); }
        }

        public uint Version => 1;

        /// <summary>
        /// Field order must match Deserialize.
        /// </summary>
        public void Serialize(IMESSerializer writer)
        {
            writer.Write(Mark);
            writer.Write(Depth);
        }

        /// <summary>
        /// Reads the same two fields whatever version is passed, so an older or newer stream is
        /// read with this layout.
        /// </summary>
        public void Deserialize(IMESDeserializer reader, uint version)
        {
            Mark = reader.ReadString();
            Depth = reader.ReadDouble();
        }
    }
}
