/*
 * Holds one design setting, a gradient percentage, that the user can change and that is stored
 * with the project. The constructor applies the default of 10, and serialization writes and reads
 * that single double.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using System;

namespace DALSARIO.EW3D.Data.Parameters.Design
{
    public class PlatformModelling : ObservableObject, IDesignParameter, IMESSerializable
    {
        public PlatformModelling()
        {
            LoadDefaults();
        }

        public double GradientPercentage
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        public void LoadDefaults()
        {
            GradientPercentage = 10d;
        }

        uint IMESSerializable.Version
        {
            get { return 1; }
        }

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(GradientPercentage);
        }

        /// <summary>
        /// Only version 1 exists, so the version argument is not checked.
        /// </summary>
        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            GradientPercentage = reader.ReadDouble();
        }
    }
}
