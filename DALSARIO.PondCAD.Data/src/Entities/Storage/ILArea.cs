/*
 * Holds one level and area pair, stored through ObservableObject's Get/Set, and persists it under
 * version 1 as two doubles, IL first then Area; Deserialize must read them in that same order.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;

namespace DALSARIO.PondCAD.Data.Entities.Storage
{
    public class ILArea : ObservableObject, IMESSerializable
    {
        public double IL
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        public double Area
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        public uint Version => 1;

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(IL);
            writer.Write(Area);
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            IL = reader.ReadDouble();
            Area = reader.ReadDouble();
        }
    }
}
