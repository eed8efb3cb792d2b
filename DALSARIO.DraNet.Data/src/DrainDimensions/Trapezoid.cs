/*
 * Models a trapezoidal channel with a Height, a W1 used as the overall width and a W2 used as the
 * display size. Flow area and wetted perimeter pass the wall height, FreeBoard and Height to a
 * WallFreeboardHelper, then combine its remaining heights and width ratio with W1 and W2.
 * CrossSectionArea is the plain trapezoid below the freeboard.
 */
using DALSARIO.DraNet.Data.DrainTypes;
using DALSARIO.Library.Serialization;
using System;
using System.Diagnostics.CodeAnalysis;

namespace DALSARIO.DraNet.Data.DrainDimensions
{
    public class Trapezoid : DimensionsBase, IMESSerializable, IPrefabBoxyDrain
    {
        /// <summary>
        /// Plain private fields rather than Get/Set properties, so they take no part in change
        /// notification or serialization and are read only by the two flow helpers.
        /// </summary>
        bool IncludeWallHeightInArea = false;
        double WallHeight = 0d;
        public Trapezoid() : base(null)
        { }
        public Trapezoid(DrainType parent) : base(parent)
        { }

        public override double DisplaySize => W2;
        public override DrainTypes.DrainTypes.ID DrainTypeID => DrainTypes.DrainTypes.ID.Trapezoid;
        public double Height
        {
            get => Get<double>();
            set => Set(value);
        }
        public double W1
        {
            get => Get<double>();
            set => Set(value);
        }
        public double W2
        {
            get => Get<double>();
            set => Set(value);
        }
        [Delegator("Height")]
        public override double Depth => Height;
        /// <summary>
        /// Mean width times the depth below the freeboard, not converted. Example: W1 600, W2 400,
        /// Height 500 and FreeBoard 100 give 500 * 400 = 200000.
        /// </summary>
        public override double CrossSectionArea => (W1 + W2) / 2 * (Height - FreeBoard);

        [Delegator("W1")]
        public override double TotalWidth => W1;
        public override void Accept(DimensionsVisitor visitor)
        {
            visitor.Visit(this);
        }

        public override double FlowAreaM2
        {
            get
            {
                // The wall height passed in is zero unless IncludeWallHeightInArea is set.
                var cal = new DALSARIO.Dranet.DranetEngine.DrainInfo.WallFreeboardHelper(IncludeWallHeightInArea ? WallHeight : 0, FreeBoard, Height);
                // The sloped part is RemainingDrainHeight times a width of W2 plus WidthRatio
                // times half of W1 - W2. The wall part adds a rectangle W1 wide.
                var w = (cal.RemainingDrainHeight) * (W2 + (cal.WidthRatio * (W1 - W2) / 2));
                var h = (cal.RemainingWallHeight) * W1;
                return (w + h) / 1000000;
            }
        }
        public override double WettedPerimeterM
        {
            get
            {
                var cal = new DALSARIO.Dranet.DranetEngine.DrainInfo.WallFreeboardHelper(IncludeWallHeightInArea ? WallHeight : 0, FreeBoard, Height);
                // Two vertical wall sides, plus the base W2, plus two sloped sides. Each sloped
                // side is the hypotenuse of RemainingDrainHeight and the offset (W1 - W2) / 2
                // scaled by WidthRatio.
                var h = (2 * cal.RemainingWallHeight);
                var w = W2 + 2 * Math.Sqrt(Math.Pow(cal.RemainingDrainHeight, 2) + Math.Pow((W1 - W2) / 2 * cal.WidthRatio, 2));
                return (h + w) / 1000;
            }
        }

        #region Serialization
        uint IMESSerializable.Version => 1;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            // The order Height, W1, W2 must match Deserialize, and the wall fields are not stored.
            writer.Write(Height);
            writer.Write(W1);
            writer.Write(W2);
        }

        [SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "Need to match interface.")]
        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            Height = reader.ReadDouble();
            W1 = reader.ReadDouble();
            W2 = reader.ReadDouble();
        }
        #endregion
    }
}
