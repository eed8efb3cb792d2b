/*
 * Models a drain with an upper part W1 wide and H1 deep over a half-circle bottom of diameter W2.
 * The radius H2 is derived from W2 rather than stored. Depth, areas and hydraulic values are
 * computed from H1, W1, W2 and the freeboard. Deserialization fills a missing W1 or H1 from W2.
 */
using DALSARIO.DraNet.Data.DrainTypes;
using DALSARIO.Library.Serialization;
using System;
using System.Diagnostics.CodeAnalysis;

namespace DALSARIO.DraNet.Data.DrainDimensions
{
    public class HalfRound : DimensionsBase, IMESSerializable
    {
        public HalfRound() : base(null)
        { }
        public HalfRound(DrainType parent) : base(parent)
        { }

        public override DrainTypes.DrainTypes.ID DrainTypeID => DrainTypes.DrainTypes.ID.HalfRound;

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
        [Delegator("W2")]
        public double H2 => W2 / 2;
        public double H1
        {
            get => Get<double>();
            set => Set(value);
        }
        /// <summary>
        /// Rectangle below the freeboard plus the half circle, not converted.
        /// </summary>
        public override double CrossSectionArea => (H1 - FreeBoard) * W1 + (Math.PI * Math.Pow(H2, 2) / 2);

        [Delegator("H1")]
        [Delegator("H2")]
        public override double Depth => H1 + H2;
        [Delegator("W1")]
        public override double TotalWidth => W1;

        public override void Accept(DimensionsVisitor visitor)
        {
            visitor.Visit(this);
        }
        /// <summary>
        /// π·W2²/8 equals the half-circle area from H2. Example: H1 300, W1 400, W2 400 and
        /// FreeBoard 0 give 120000 + 62832 ≈ 182832 mm², so about 0.183 m².
        /// </summary>
        public override double FlowAreaM2 => ((H1 - FreeBoard) * W1 + Math.PI * W2 * W2 / 8) / 1000000;
        /// <summary>
        /// Two wet sides, the width difference W1 - W2, and half the circle's circumference. Same
        /// example: 600 + 0 + 628.3 ≈ 1228 mm.
        /// </summary>
        public override double WettedPerimeterM => (2 * (H1 - FreeBoard) + (W1 - W2) + Math.PI * W2 / 2) / 1000;

        public override double DisplaySize => W2;

        #region Serialization
        uint IMESSerializable.Version => 1;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            // The order H1, W1, W2 must match Deserialize.
            writer.Write(H1);
            writer.Write(W1);
            writer.Write(W2);
        }
        [SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "Need to match interface.")]
        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            H1 = reader.ReadDouble();
            W1 = reader.ReadDouble();
            W2 = reader.ReadDouble();
            // Zeros read alongside a nonzero W2 are filled from it, so data holding only W2 of 400
            // reads back with W1 400 and H1 400.
            if(W1 == 0 && W2 != 0)
                W1 = W2;
            if (H1 == 0 && W2 != 0)
                H1 = W2;
        }
        #endregion
    }
}
