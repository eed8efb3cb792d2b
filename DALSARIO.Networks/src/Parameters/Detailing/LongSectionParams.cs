/*
 * Holds the observable settings for a long section: decimal places, horizontal and vertical
 * scales, X and Y detail intervals, and a datum. It writes these to the binary serializer and
 * reads them back. Serialize and Deserialize must keep the same field order, because values are
 * read back by position and not by name. Derived classes must supply the Layers to draw.
 */
using DALSARIO.MiTS.Common.Data.Layers;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.Utilities;
using DALSARIO.VectorDrawUtilities;
using System;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.Networks.PropertyGrid;

namespace DALSARIO.Networks.Parameters.Detailing
{
    public abstract class LongSectionParams : ObservableObject, IMESSerializable, ILayers
    {
        public uint DecimalPlaces
        {
            get => Get<uint>();
            set => Set(value);
        }

        public double YDetailInterval
        {
            get => Get<double>();
            set => Set(value);
        }

        public double HorizontalScale
        {
            get => Get<double>();
            set => Set(value);
        }

        public double VerticalScale
        {
            get => Get<double>();
            set => Set(value);
        }

        public double XDetailInterval
        {
            get => Get<double>();
            set => Set(value);
        }

        public DatumParams Datum { get; }

        /// <summary>
        /// Datum is created once here and has no setter. Deserialize therefore fills this same
        /// instance through ReadObject instead of assigning a new one.
        /// </summary>
        protected LongSectionParams()
        {
            DecimalPlaces = 2;
            HorizontalScale = 0.001;
            VerticalScale = 0.001;
            XDetailInterval = 0;
            YDetailInterval = 0;
            Datum = new DatumParams();
        }

        public uint Version => 1;

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(DecimalPlaces);
            writer.Write(HorizontalScale);
            writer.Write(VerticalScale);
            writer.Write(XDetailInterval);
            writer.Write(YDetailInterval);
            writer.Write(Datum);
        }

        /// <summary>
        /// The version argument is not checked. There is only one layout, and it is read in exactly
        /// the order Serialize writes it, so reordering either method would shift every value that
        /// follows.
        /// </summary>
        public void Deserialize(IMESDeserializer reader, uint version)
        {
            DecimalPlaces = reader.ReadUInt32();
            HorizontalScale = reader.ReadDouble();
            VerticalScale = reader.ReadDouble();
            XDetailInterval = reader.ReadDouble();
            YDetailInterval = reader.ReadDouble();
            reader.ReadObject(Datum);
        }

        public abstract System.Collections.Generic.IEnumerable<Layer> Layers { get; }
    }
}
