/*
 * Describes a drain section made of an upper part W1 wide and H1 deep over a lower part W2 wide
 * and H2 deep with corner radius R, and derives depth, width, areas and hydraulic values from
 * those five stored lengths. Freeboard only reduces the H1 part. The divisions by 1,000,000 and
 * 1,000 turn the millimetre lengths into square metres and metres.
 */
using DALSARIO.DraNet.Data.DrainTypes;
using DALSARIO.Library.Serialization;
using System;
using System.Diagnostics.CodeAnalysis;

namespace DALSARIO.DraNet.Data.DrainDimensions
{
    public class Block : DimensionsBase, IMESSerializable
    {
        public Block() : base(null)
        { }
        public Block(DrainType parent) : base(parent)
        { }

        public override double DisplaySize => W2;
        public override DrainTypes.DrainTypes.ID DrainTypeID => DrainTypes.DrainTypes.ID.Block;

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
        public double H2
        {
            get => Get<double>();
            set => Set(value);
        }
        public double H1
        {
            get => Get<double>();
            set => Set(value);
        }
        public double R
        {
            get => Get<double>();
            set => Set(value);
        }
        /// <summary>
        /// Not converted to square metres. Example: H1 200, W1 400, H2 150, W2 300 and FreeBoard 0
        /// give 80000 + 45000 = 125000.
        /// </summary>
        public override double CrossSectionArea => ((H1 - FreeBoard) * W1) + (H2 * W2);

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
        /// With W2 300, R 50 and H2 150, Z = (300 - 100) / (2 * 100) = 1. Both flow formulas below
        /// divide by Z.
        /// </summary>
        private double Z => (W2 - 2 * R) / (2 * (H2 - R));
        /// <summary>
        /// Same example with H1 200, W1 400 and FreeBoard 0: 80000 + 22500 - 2500 * (1 - 0.785) ≈
        /// 101963 mm², so about 0.102 m².
        /// </summary>
        public override double FlowAreaM2 => (((H1 - FreeBoard) * W1) + ((Math.Pow(W2, 2) / (4 * Z)) - ((Math.Pow(R, 2) / Z) * (1 - (Z * Math.Atan(1 / Z)))))) / 1000000;
        /// <summary>
        /// Same example: 400 + 100 + 424.3 - 21.5 ≈ 902.8 mm, so about 0.903 m.
        /// </summary>
        public override double WettedPerimeterM => (((H1 - FreeBoard) * 2) + (W1 - W2) + ((W2 * Math.Sqrt(1 + Math.Pow(Z, 2)) / Z) - (2 * (R / Z) * (1 - (Z * Math.Atan(1 / Z)))))) / 1000;

        #region Serialization
        uint IMESSerializable.Version => 1;

        /// <summary>
        /// The order W1, W2, H1, H2, R must match Deserialize below.
        /// </summary>
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(W1);
            writer.Write(W2);
            writer.Write(H1);
            writer.Write(H2);
            writer.Write(R);
        }
        [SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "Need to match interface.")]
        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            W1 = reader.ReadDouble();
            W2 = reader.ReadDouble();
            H1 = reader.ReadDouble();
            H2 = reader.ReadDouble();
            R = reader.ReadDouble();
        }
        #endregion
    }
}
