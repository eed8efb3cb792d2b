/*
 * U-drain section that adds a circular-segment term, computed from the stored values e and c, to
 * the standard U-drain area and perimeter.
 */
using DALSARIO.DraNet.Data.DrainTypes;
using DALSARIO.Library.Serialization;
using System;

namespace DALSARIO.DraNet.Data.DrainDimensions
{
    public class UDrainDWF : UDrain, IMESSerializable
    {
        public UDrainDWF() : base(null) { }
        public UDrainDWF(DrainType parent) : base(parent) { }

        public override DrainTypes.DrainTypes.ID DrainTypeID => DrainTypes.DrainTypes.ID.UDrainDWF;

        public double e
        {
            get => Get<double>();
            set => Set(value);
        }

        public double c
        {
            get => Get<double>();
            set => Set(value);
        }

        /// <summary>
        /// With e = 50 and c = 200: R = (2500 + 10000) / 100 = 125, theta = asin(0.8) ≈ 0.927, and
        /// the segment term = 125² × 0.927 − 100 × 75 ≈ 6989. e must be non-zero for R to be
        /// finite.
        /// </summary>
        public double R => (e * e + c * c / 4) / (2 * e);

        public double theta => Math.Asin(c / (2 * R));

        private double circleSegmentArea => .5 * R * R * 2 * theta - .5 * c * (R - e);

        public override void Accept(DimensionsVisitor visitor)
            => visitor.Visit(this);

        uint IMESSerializable.Version => 1;

        /// <summary>
        /// Writes e then c; Deserialize reads them in the same order under version 1.
        /// </summary>
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(e);
            writer.Write(c);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            e = reader.ReadDouble();
            c = reader.ReadDouble();
        }

        /// <summary>
        /// The standard U-drain area plus the segment term, in mm² divided by 1,000,000; WallHeight
        /// counts only when it is not NaN and is enabled.
        /// </summary>
        public override double FlowAreaM2 => ((Height + (!double.IsNaN(WallHeight) && IncludeWallHeightInArea ? WallHeight : 0) - FreeBoard) * Width - td * td + circleSegmentArea) / 1000000.0;// in m2

        /// <summary>
        /// Swaps a straight length c for the arc length 2 × R × theta.
        /// </summary>
        public override double WettedPerimeterM => (2 * (Height - FreeBoard + (!double.IsNaN(WallHeight) && IncludeWallHeightInArea ? WallHeight : 0) - td) + (Width - 2 * td) + 2 * Math.Sqrt(2) * td - c + R * 2 * theta) / 1000; // in m
    }
}
