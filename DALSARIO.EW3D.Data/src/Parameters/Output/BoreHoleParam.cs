/*
 * Stores one bore-hole size, defaulting to 10, as a single double in serialized data.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Parameters;
using System;

namespace DALSARIO.EW3D.Data.Parameters.Output
{
    public class BoreHoleParam : ObservableObject, IMESSerializable
    {
        public BoreHoleParam()
        {
            Size = 10d;
        }

        public double Size
        {
            get { return Get<double>(); }
            set { Set(value); }
        }
        /// <summary>
        /// Derived, not stored: Size times 1000, so the default of 10 gives 10000.
        /// </summary>
        public double SizeMM { get => Size * 1000; }

        public uint Version
        {
            get { return 1; }
        }

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(Size);
        }

        /// <summary>
        /// Only one version exists, so the version argument is ignored.
        /// </summary>
        public void Deserialize(IMESDeserializer reader, uint version)
        {
            Size = reader.ReadDouble();
        }
    }
}
