/*
 * Plain U-drain section that stores no dimensions of its own, so its serialized form at version 1
 * is empty.
 */
using DALSARIO.DraNet.Data.DrainTypes;
using DALSARIO.Library.Serialization;
using System;

namespace DALSARIO.DraNet.Data.DrainDimensions
{
    public class UDrainStandard : UDrain, IMESSerializable
    {
        public UDrainStandard() : base(null) { }
        public UDrainStandard(DrainType parent) : base(parent) { }

        public override DrainTypes.DrainTypes.ID DrainTypeID => DrainTypes.DrainTypes.ID.UDrainStandard;

        uint IMESSerializable.Version => 1;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            // Nothing to serialize
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            // Nothing to deserialize
        }

        public override void Accept(DimensionsVisitor visitor)
            => visitor.Visit(this);

        /// <summary>
        /// Example with Height 600, FreeBoard 100, Width 500, td 0 and no wall: (600 − 100) × 500 =
        /// 250,000 mm², returned as 0.25 m².
        /// </summary>
        public override double FlowAreaM2 => ((Height + (!double.IsNaN(WallHeight) && IncludeWallHeightInArea ? WallHeight : 0) - FreeBoard) * Width - td * td) / 1000000.0;// in m2

        /// <summary>
        /// Same example: 2 × 500 + 500 = 1500 mm, returned as 1.5 m.
        /// </summary>
        public override double WettedPerimeterM => (2 * (Height - FreeBoard + (!double.IsNaN(WallHeight) && IncludeWallHeightInArea ? WallHeight : 0) - td) + (Width - 2 * td) + 2 * Math.Sqrt(2) * td) / 1000;// in m
    }
}
