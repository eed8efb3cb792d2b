/*
 * Models one or more circular pipes of equal InnerDiameter laid side by side, with NOpening
 * defaulting to 1 in both constructors. The freeboard removes a circular segment of height
 * FreeBoard from each pipe. The remaining area and wetted arc are computed per pipe and multiplied
 * by NOpening. Serialization version 2 appends NOpening after the diameter.
 */
using DALSARIO.DraNet.Data.DrainTypes;
using DALSARIO.Library.Serialization;
using System;
using System.Diagnostics.CodeAnalysis;

namespace DALSARIO.DraNet.Data.DrainDimensions
{
    public class PipeCulvert : DimensionsBase, IMESSerializable
    {
        public PipeCulvert() : base(null)
        {
            NOpening = 1;
        }
        public PipeCulvert(DrainType parent) : base(parent)
        {
            NOpening = 1;
        }
        public uint NOpening
        {
            get => Get<uint>();
            set => Set(value);
        }
        public override double DisplaySize => InnerDiameter;
        public override DrainTypes.DrainTypes.ID DrainTypeID => DrainTypes.DrainTypes.ID.PipeCulvert;
        public double InnerDiameter
        {
            get => Get<double>();
            set => Set(value);
        }
        /// <summary>
        /// Adds MaterialThickness on both sides, so an inner diameter of 1000 with thickness 50
        /// gives 1100.
        /// </summary>
        public double OuterDiameter => InnerDiameter + (MaterialThickness * 2);
        public double OuterRadius => OuterDiameter / 2;

        [Delegator("InnerDiameter")]
        public override double Depth => InnerDiameter;
        public override double CrossSectionArea
        {
            get
            {
                var R = InnerDiameter / 2;
                // Central angle of the segment of height FreeBoard. FreeBoard 0 gives 0, and
                // FreeBoard equal to R gives π. A FreeBoard outside 0 to InnerDiameter puts the
                // argument outside -1 to 1, and Math.Acos then returns NaN.
                var alpha = Math.Acos((R - FreeBoard) / R) * 2;
                // Area of that segment, which is subtracted from the full circle below, so a
                // FreeBoard equal to R leaves half the circle.
                var u = ((alpha - Math.Sin(alpha)) / 2) * (Math.Pow(R, 2));
                return (Math.PI * Math.Pow(R, 2) - u) * NOpening;
            }
        }

        [Delegator("InnerDiameter")]
        public override double TotalWidth => InnerDiameter * NOpening + (2 * (NOpening - 1) * MaterialThickness);
        public override void Accept(DimensionsVisitor visitor)
        {
            visitor.Visit(this);
        }
        private double d => InnerDiameter / 2 - FreeBoard;
        private double alpha => Math.Acos(d / (InnerDiameter / 2));
        /// <summary>
        /// Wetted central angle. FreeBoard 0 gives d = R, alpha 0 and Omega 2π, so the whole circle
        /// counts.
        /// </summary>
        private double Omega => (2 * Math.PI) - (2 * alpha);

        /// <summary>
        /// At Omega 2π this reduces to π·D²/4 per pipe, so an InnerDiameter of 1000 gives about
        /// 785398 mm², which is 0.785 m².
        /// </summary>
        public override double FlowAreaM2 => ((Omega - Math.Sin(Omega)) * (Math.Pow(InnerDiameter, 2)) * NOpening / 8) / 1000000;
        /// <summary>
        /// Arc length Omega·D/2 per pipe, so a full pipe of 1000 gives about 3.14 m.
        /// </summary>
        public override double WettedPerimeterM => ((Omega * InnerDiameter * NOpening / 2) / 1000);

        #region Serialization
        uint IMESSerializable.Version => 2;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(InnerDiameter);
            //From version 2
            writer.Write(NOpening);
        }
        [SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "Need to match interface.")]
        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            InnerDiameter = reader.ReadDouble();
            // Version-1 data has no count, so NOpening keeps its value, which is 1 after either
            // constructor.
            if (version == 1) return;
            NOpening = reader.ReadUInt32();
        }
        #endregion
    }
}
