/*
 * Holds sump padding and thickness, defaulting to 100 and 150, as observable properties. Version 3
 * streams store just these two doubles. Older streams go through DeserializeVerLessThan2, which
 * for version 2 also reads and discards a third double.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;

namespace DALSARIO.DraNet.Data.Parameters.Detailing
{
    public class SumpParams : ObservableObject, IMESSerializable
    {
        public SumpParams()
        {
            Padding = 100;
            Thickness = 150;
        }

        public double Padding
        {
            get => Get<double>();
            set => Set<double>(value);
        }
        public double Thickness
        {
            get => Get<double>();
            set => Set<double>(value);
        }

        #region IMESSerializable Interface Implementation

        uint IMESSerializable.Version => 3;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Padding);
            writer.Write(Thickness);
        }

        /// <summary>
        /// Handles versions up to 2 despite its name. Version 1 holds two doubles and version 2
        /// holds three, and the third is consumed only so the reader ends past this object's data.
        /// </summary>
        void DeserializeVerLessThan2(IMESDeserializer reader, uint version)
        {
            Padding = reader.ReadDouble();
            Thickness = reader.ReadDouble();
            if (version > 1) reader.ReadDouble();
        }

        void DeserializeVer3(IMESDeserializer reader)
        {
            Padding = reader.ReadDouble();
            Thickness = reader.ReadDouble();
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            if (version <= 2) DeserializeVerLessThan2(reader, version);
            else DeserializeVer3(reader);
        }
        #endregion
    }
}
