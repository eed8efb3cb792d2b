/*
 * Groups the settings for one slope direction: a maximum height, a default ratio and a drain
 * object. Serialization writes them in that order, and reading follows the same order but skips
 * the drain for version 1 data.
 */
using DALSARIO.EW3D.Data.Entities;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.Parameters.EW3D;
using DALSARIO.VectorDrawUtilities;
using System;
using VectorDraw;
using VectorDraw.Geometry;

namespace DALSARIO.EW3D.Data.Parameters.Design
{
    public class SlopeDirectionProperties : ObservableObject, IMESSerializable
    {
        /// <summary>
        /// MaxHeight and DefaultRatio get no defaults here; SlopeGeneration.LoadDefaults sets them
        /// when it creates each direction.
        /// </summary>
        public double MaxHeight
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        public double DefaultRatio
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        public SlopeDirectionProperties()
        {
            // Every instance gets a drain object from the start, so version 1 data, which stores
            // no drain, still leaves a NoneDrain in place.
            SlopeDrain = new NoneDrain();
        }

        public SlopeDrainBase SlopeDrain
        {
            get { return Get<SlopeDrainBase>(); }
            set { Set(value); }
        }

        uint IMESSerializable.Version
        {
            get { return 2; }
        }

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(MaxHeight);
            writer.Write(DefaultRatio);
            writer.Write(SlopeDrain);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            MaxHeight = reader.ReadDouble();
            DefaultRatio = reader.ReadDouble();

            if (version == 1)
                return;

            // Versions 2 and above append the drain object after the two doubles.
            SlopeDrain = reader.ReadObject<SlopeDrainBase>();
        }
    }
}
