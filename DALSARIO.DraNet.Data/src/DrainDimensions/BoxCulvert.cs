/*
 * Models one or more side-by-side rectangular culvert cells of equal InnerWidth and Height.
 * NOpening counts the cells and defaults to 1 in both constructors. Areas and perimeters are
 * computed per cell and multiplied by NOpening. The overall width adds MaterialThickness for each
 * wall between cells.
 */
using DALSARIO.DraNet.Data.DrainTypes;
using DALSARIO.Library.Serialization;
using System.Diagnostics.CodeAnalysis;

namespace DALSARIO.DraNet.Data.DrainDimensions
{
    public class BoxCulvert : DimensionsBase, IMESSerializable, IPrefabBoxyDrain
    {
        public BoxCulvert() : base(null)
        {
            NOpening = 1;
        }
        public BoxCulvert(DrainType parent) : base(parent)
        {
            NOpening = 1;
        }

        public override DrainTypes.DrainTypes.ID DrainTypeID => DrainTypes.DrainTypes.ID.BoxCulvert;
        public override double DisplaySize => InnerWidth;
        public double Height
        {
            get => Get<double>();
            set => Set(value);
        }
        public uint NOpening
        {
            get => Get<uint>();
            set => Set(value);
        }
        public double InnerWidth
        {
            get => Get<double>();
            set => Set(value);
        }
        /// <summary>
        /// Not converted. Example: Height 1000, FreeBoard 100, InnerWidth 1000 and two openings
        /// give 900 * 1000 * 2 = 1800000.
        /// </summary>
        public override double CrossSectionArea => (Height - FreeBoard) * InnerWidth * NOpening;

        [Delegator("Height")]
        public override double Depth => Height;
        [Delegator("InnerWidth")]
        public override double TotalWidth => InnerWidth * NOpening + (2 * (NOpening - 1) * MaterialThickness);
        public override void Accept(DimensionsVisitor visitor)
        {
            visitor.Visit(this);
        }

        public override double FlowAreaM2 => CrossSectionArea / 1000000;
        public override double WettedPerimeterM
        {
            get
            {
                // A nonzero freeboard leaves the roof out, so only the sides and floor count. At
                // zero freeboard the whole closed rectangle counts. Example with Height 1000,
                // InnerWidth 1000 and two openings: FreeBoard 0 gives 8 m, and FreeBoard 100 gives
                // (1800 + 1000) * 2 = 5600 mm, so 5.6 m.
                if (FreeBoard != 0)
                    return (((2 * (Height - FreeBoard)) + InnerWidth) * NOpening) / 1000;
                else
                    return (2 * (Height + InnerWidth) * NOpening) / 1000;
            }
        }

        #region Serialization
        uint IMESSerializable.Version => 2;
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Height);
            writer.Write(InnerWidth);
            //From version 2
            writer.Write(NOpening);
        }
        [SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "Need to match interface.")]
        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            Height = reader.ReadDouble();
            InnerWidth = reader.ReadDouble();
            // Version-1 data has no opening count, so NOpening keeps its current value, which is 1
            // after either constructor.
            if (version == 1) return;
            NOpening = reader.ReadUInt32();
        }
        #endregion
    }
}
