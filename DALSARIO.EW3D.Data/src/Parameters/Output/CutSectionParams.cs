/*
 * Holds cut-section drawing settings: datum, decimal places, horizontal and vertical scales,
 * OffsetDistance, ZOffsetDistance and the order of the section labels. Serialization uses a fixed
 * order that differs from the declaration order, and Deserialize reads in that same order. The
 * label order was added in version 2 and ZOffsetDistance in version 3.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.MiTS.Common.Data.Serialization;
using DALSARIO.Parameters.EW3D;
using System.Collections.ObjectModel;
using VectorDraw.Generics;
using VectorDraw.Serialize;

namespace DALSARIO.EW3D.Data.Parameters.Output
{
    public class CutSectionParams : ObservableObject, IMESSerializable
    {

        public CutSectionParams()
        {
            DecimalPlaces = 3;
            HorizontalScale = 0.001;
            VerticalScale = 0.001;
            OffsetDistance = 0;
            ZOffsetDistance = 0;

            Datum = new DatumParams();

            // This is the default label order. The property is getter-only, so deserialization
            // fills this same collection instead of replacing it.
            CutSectionLabelOrder = new ObservableCollection<CutSectionLabel>
            {
                CutSectionLabel.Design,CutSectionLabel.Boundary,CutSectionLabel.Formation,CutSectionLabel.Original
            };

        }

        public ObservableCollection<CutSectionLabel> CutSectionLabelOrder { get; }

        public uint DecimalPlaces
        {
            get { return Get<uint>(); }
            set { Set(value); }
        }

        public double HorizontalScale
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        public double VerticalScale
        {
            get { return Get<double>(); }
            set { Set(value); }
        }


        /// <summary>
        /// Only the constructor assigns it; Deserialize reads into the existing instance.
        /// </summary>
        public DatumParams Datum
        {
            get;
            private set;
        }

        public double OffsetDistance
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        public double ZOffsetDistance
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        uint IMESSerializable.Version
        {
            get { return 3; }
        }

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Datum);
            writer.Write(DecimalPlaces);
            writer.Write(HorizontalScale);
            writer.Write(OffsetDistance);
            writer.Write(VerticalScale);
            writer.Write<CutSectionLabel>(CutSectionLabelOrder);
            writer.Write(ZOffsetDistance);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            // Fields are read in the order Serialize writes them, which is not the order the
            // properties are declared in, so both methods must change together.
            reader.ReadObject(Datum);
            DecimalPlaces = reader.ReadUInt32();
            HorizontalScale = reader.ReadDouble();
            OffsetDistance = reader.ReadDouble();
            VerticalScale = reader.ReadDouble();

            // Version 1 data keeps the default label order and the zero ZOffsetDistance from the
            // constructor; version 2 data keeps only that zero offset.
            if (version == 1)
                return;

            reader.ReadListIntoCollection(CutSectionLabelOrder);

            if (version == 2)
                return;

            ZOffsetDistance = reader.ReadDouble();
        }
    }
}
