/*
 * Models a rectangular drain of Width by Height with an optional extra WallHeight. Flow area and
 * wetted perimeter add the wall height on top only when IncludeWallHeightInArea is set and
 * WallHeight is not NaN. CrossSectionArea, Depth and TotalWidth ignore the wall. Serialization
 * version 2 appends the two wall fields after Height and Width, and reading a version-1 stream
 * stops before them.
 */
using DALSARIO.DraNet.Data.DrainTypes;
using DALSARIO.Library.Serialization;
using System;
using System.Diagnostics.CodeAnalysis;

namespace DALSARIO.DraNet.Data.DrainDimensions
{
    public class Box : DimensionsBase, IMESSerializable, IPrefabBoxyDrain
    {
        public Box() : base(null)
        { }
        public Box(DrainType parent) : base(parent)
        { }

        public override DrainTypes.DrainTypes.ID DrainTypeID => DrainTypes.DrainTypes.ID.Box;
        public override double DisplaySize => Width;
        public double Height
        {
            get => Get<double>();
            set => Set(value);
        }
        public double Width
        {
            get => Get<double>();
            set => Set(value);
        }

        /// <summary>
        /// Plain rectangle below the freeboard, without the wall and not converted. Example: Height
        /// 600, Width 400 and FreeBoard 100 give 200000.
        /// </summary>
        public override double CrossSectionArea => (Height - FreeBoard) * Width;

        [Delegator("Height")]
        public override double Depth => Height;
        [Delegator("Width")]
        public override double TotalWidth => Width;

        public override void Accept(DimensionsVisitor visitor)
        {
            visitor.Visit(this);
        }

        #region Wall
        public bool IncludeWallHeightInArea
        {
            get => Get<bool>();
            set => Set(value);
        }
        public double WallHeight
        {
            get => Get<double>();
            set => Set(value);
        }
        #endregion //Wall

        /// <summary>
        /// A NaN WallHeight counts as no wall. Example: Height 600, WallHeight 200 included,
        /// FreeBoard 100 and Width 400 give (600 + 200 - 100) * 400 = 280000 mm², so 0.28 m².
        /// </summary>
        public override double FlowAreaM2 =>
            (Height + (!double.IsNaN(WallHeight) && IncludeWallHeightInArea ? WallHeight : 0) - FreeBoard) * Width / 1000000;

        public override double WettedPerimeterM
        {
            get
            {
                // Applies the same wall rule as FlowAreaM2. The perimeter is two wet sides plus
                // the bottom, with no top. Same example: 2 * 700 + 400 = 1800 mm, so 1.8 m.
                var height = Height + (!double.IsNaN(WallHeight) && IncludeWallHeightInArea ? WallHeight : 0);
                return (2 * (height - FreeBoard) + Width) / 1000;
            }
        }

        #region Serialization
        uint IMESSerializable.Version => 2;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            // Height and Width come first, so a version-1 reader still finds them.
            writer.Write(Height);
            writer.Write(Width);
            //From version 2
            writer.Write(IncludeWallHeightInArea);
            writer.Write(WallHeight);
        }
        [SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "Need to match interface.")]
        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            Height = reader.ReadDouble();
            Width = reader.ReadDouble();
            //From version 2
            if (version < 2)
                return;
            IncludeWallHeightInArea = reader.ReadBoolean();
            WallHeight = reader.ReadDouble();
        }
        #endregion
    }
}
