/*
 * V-shaped drain whose two sloped sides span W1 and W2 horizontally down to a depth of Height.
 * TotalWidth and DisplaySize both report W1 + W2, and the Delegator attributes tie Depth to Height
 * and TotalWidth to W1 and W2. Flow area and wetted perimeter split the height between wall and
 * drain through WallFreeboardHelper, while CrossSectionArea uses only Height and FreeBoard.
 */
using DALSARIO.Dranet.DranetEngine.DrainInfo;
using DALSARIO.DraNet.Data.DrainTypes;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using System;

namespace DALSARIO.DraNet.Data.DrainDimensions
{
    public class VShape : DimensionsBase, IMESSerializable, IPrefabBoxyDrain
    {
        private bool IncludeWallHeightInArea;
        private double WallHeight;

        public VShape() : base(null) { }
        public VShape(DrainType parent) : base(parent) { }

        public override DrainTypes.DrainTypes.ID DrainTypeID => DrainTypes.DrainTypes.ID.VShape;

        public override double DisplaySize => W1 + W2;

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

        [ObservableObject.Delegator(nameof(Height))]
        public override double Depth => Height;

        /// <summary>
        /// Triangle area with top width W1 + W2 and depth Height − FreeBoard, left in input units;
        /// for example, W1 = W2 = 300, Height 400 and FreeBoard 100 give 300 × 300 = 90,000.
        /// </summary>
        public override double CrossSectionArea => (W1 + W2) / 2 * (Height - FreeBoard);

        [ObservableObject.Delegator(nameof(W1))]
        [ObservableObject.Delegator(nameof(W2))]
        public override double TotalWidth => W1 + W2;

        public override void Accept(DimensionsVisitor visitor)
            => visitor.Visit(this);

        public override double FlowAreaM2
        {
            get
            {
                // Wall height is passed only when IncludeWallHeightInArea is set; otherwise 0 is
                // passed.
                var wallFreeboard = new WallFreeboardHelper(IncludeWallHeightInArea ? WallHeight : 0, FreeBoard, Height);
                // The drain part is a triangle scaled by WidthRatio, and the wall part is added as
                // a full-width rectangle; the sum is in mm² and divided by 1,000,000.
                var drainArea = (wallFreeboard.RemainingDrainHeight * wallFreeboard.WidthRatio * TotalWidth) / 2;
                var wallArea = wallFreeboard.RemainingWallHeight * TotalWidth;
                return (drainArea + wallArea) / (1000000); //in m2)              
            }
        }

        public override double WettedPerimeterM
        {
            get
            {
                var wallFreeboard = new WallFreeboardHelper(IncludeWallHeightInArea ? WallHeight : 0, FreeBoard, Height);
                // Counts both vertical wall sides; despite its name this is a length.
                var area = 2 * wallFreeboard.RemainingWallHeight;
                // Each sloped side is the hypotenuse of the remaining drain height and its scaled
                // horizontal width; for example, 300 and 400 give 500.
                var left = Math.Sqrt(Math.Pow(wallFreeboard.RemainingDrainHeight, 2) + Math.Pow(W1 * wallFreeboard.WidthRatio, 2));
                var right = Math.Sqrt(Math.Pow(wallFreeboard.RemainingDrainHeight, 2) + Math.Pow(W2 * wallFreeboard.WidthRatio, 2));
                return (area + left + right) / (1000); // in m
            }
        }

        uint IMESSerializable.Version => 1;

        /// <summary>
        /// The order Height, W1, W2 must match Deserialize.
        /// </summary>
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Height);
            writer.Write(W1);
            writer.Write(W2);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            Height = reader.ReadDouble();
            W1 = reader.ReadDouble();
            W2 = reader.ReadDouble();
        }
    }
}
