using DALSARIO.Library.Serialization;
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.Data.Parameters;

namespace DALSARIO.Road.Data.Parameters.Output
{
    using System;
    /// <summary>
    /// Long-section output settings, with the decimal places exposed through
    /// IDecimalPlacesProvider.
    /// </summary>
    public class VerticalOutputParams : ObservableObject,
                                        IMESSerializable,
                                        IDecimalPlacesProvider
    {

        public VerticalOutputParams()
        {
            Datum = new DatumParams();
            RaisePropertyChanged(nameof(Datum));

            GridVerticalSpacing = 5;
            DecimalPlaces = 3;

            // Both scales default to 1, the chainage labels to every 20 and the grid to every 5.
            HorizontalScale = 1;
            VerticalScale = 1;
            ChainageInterval = 20;
            // The break interval defaults to 0.
            BreakInterval = 0;
        }

        /// <summary>
        /// The <see cref="DatumParams"/> that specify details about
        /// the orientation of the output form datum.
        /// </summary>
        public DatumParams Datum { get; }

        /// <summary>
        /// The interval in metres between markers drawn in gridlines.
        /// </summary>
        public uint GridVerticalSpacing
        {
            get { return Get<uint>(); }
            set { Set(value); }
        }
        /// <summary>
        /// Determines the precision of digits output as decimal places. (dp)
        /// </summary>
        public uint DecimalPlaces
        {
            get { return Get<uint>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Specifies the horizontal scale used in
        /// outputting detailing.  It describes the number
        /// of centimetres between horizontal measurements
        /// in the output.
        /// </summary>
        /// <remarks>
        /// This is used in conjuction with the CAD graphic
        /// scale factor to determine real world distances (eg. the number of
        /// metres between twocentimetres).
        /// </remarks>
        public double HorizontalScale
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Specifies the vertical scale used in
        /// outputting detailing.  It describes the number
        /// of centimetres between vertical measurements (height).
        /// </summary>
        /// <remarks>
        /// This is used in conjuction with the CAD graphic
        /// scale factor to determine real world distances (eg. the number of
        /// metres between twocentimetres).
        /// </remarks>
        public double VerticalScale
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        /// <summary>
        /// The interval between chainage text labels in metres.
        /// </summary>
        public double ChainageInterval
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        /// <summary>
        /// An additional course that specifies the interval 
        /// between positions that breaks in vertical output
        /// should be drawn.
        /// </summary>
        public double BreakInterval
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Still at version 1, so Deserialize has no branches; appending a field means bumping this
        /// number and guarding the read by version.
        /// </summary>
        uint IMESSerializable.Version { get { return 1; } }

        /// <summary>
        /// The datum is written first, followed by the scalars in a fixed order that Deserialize
        /// must mirror.
        /// </summary>
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Datum);
            writer.Write(GridVerticalSpacing);
            writer.Write(DecimalPlaces);
            writer.Write(HorizontalScale);
            writer.Write(VerticalScale);
            writer.Write(ChainageInterval);
            writer.Write(BreakInterval);
        }

        /// <summary>
        /// The read types must match the written types. GridVerticalSpacing and DecimalPlaces are
        /// uint, so reading them as Int32 would misalign every later field.
        /// </summary>
        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            reader.ReadObject(Datum);
            GridVerticalSpacing = reader.ReadUInt32();
            DecimalPlaces = reader.ReadUInt32();
            HorizontalScale = reader.ReadDouble();
            VerticalScale = reader.ReadDouble();
            ChainageInterval = reader.ReadDouble();
            BreakInterval = reader.ReadDouble();
        }
    }
}
