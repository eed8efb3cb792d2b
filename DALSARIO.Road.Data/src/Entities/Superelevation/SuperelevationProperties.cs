/*
 * Stores a single shoulder crossfall as an observable value, written and read as one double at
 * serialization version 1; the value starts at zero until it is set or read.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;

namespace DALSARIO.Road.Data.Entities.Superelevation
{
    public class SuperelevationProperties : ObservableObject, IMESSerializable
    {
        /// <summary>
        /// Crossfall given at the shoulders.
        /// </summary>
        public double ShoulderCrossfall { get { return Get<double>(); } set { Set(value); } }

        #region IMESSerializable

        uint IMESSerializable.Version => 1;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(ShoulderCrossfall);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            ShoulderCrossfall = reader.ReadDouble();
        }
        #endregion
    }
}
