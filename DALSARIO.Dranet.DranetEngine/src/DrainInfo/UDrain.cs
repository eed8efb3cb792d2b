/*
 * Abstract U-shaped drain built on Box. It adds td, which is serialized, and tb, which enlarges
 * the outer sizes through BOuter and HOuter. Its stream is its own version tag, then the Box
 * stream, then td, and subclasses wrap this once more with their own tag.
 */
using System;
using System.ComponentModel;
using System.IO;
using DALSARIO.Parameters.DraNet.Drain;

namespace DALSARIO.Dranet.DranetEngine.DrainInfo
{
    [Description("UDrain")]
    public abstract class UDrain : Box
    {
        public UDrain()
            : this(new SumpInfo(), new SumpInfo(), new Parameters.DraNet.Drain.UDrainStandard(), new RainfallInfo(), string.Empty)
        { }

        public UDrain(SumpInfo firstNode, SumpInfo secondNode, DrainConfigBase config, RainfallInfo rainfallInfo, string partFamily)
            : base(firstNode, secondNode, config, rainfallInfo, partFamily)
        {
        }
        public override void Deserialize(BinaryReader reader)
        {
            int ver = reader.ReadInt32();

            if (ver == 1)
            {
                Deserialize1(reader);
                return;
            }
            // Any version other than 1 throws a plain Exception that carries the number.
            throw new Exception(String.Format("{0} not found", ver));
        }

        void Deserialize1(BinaryReader reader)
        {
            base.Deserialize(reader);
            td = reader.ReadDouble();
        }
        public override void Serialize(BinaryWriter writer)
        {
            int VerCurr = 1;
            writer.Write(VerCurr);

            if (VerCurr == 1)
            {
                Serialize1(writer);
                return;
            }
            throw new Exception(String.Format("{0} not found", VerCurr));
        }

        void Serialize1(BinaryWriter writer)
        {
            base.Serialize(writer);
            writer.Write(td);
        }
        /// <summary>
        /// Subclasses use this as the leg of the corner chamfers: they subtract td² from the area
        /// and replace 2td of wall and 2td of base with 2√2·td of slope.
        /// </summary>
        public double td { get; set; }
        public double tb { get; set; }

        public abstract double HOuter { get; }
        /// <summary>
        /// Outer width is the inner W plus tb.
        /// </summary>
        public double BOuter => (W + tb);
        public override double HeightDimension => H;
        public override double Width => W;


        // freeboard 
        public override bool IsDimensionOK()
        {
            // Same rule as Box: only W is checked when the wall height counts, otherwise the
            // filled area must be positive.
            return (IncludeWallHeightInArea ? W : FlowAreaM2) > 0;
        }

        public override string DimensionNotOKMessage()
        {
            if (!IncludeWallHeightInArea && H <= FreeBoard)
                return ("Depth of drain " + Mark + " is smaller than its freeboard.");
            return "Drain " + Mark + " has no area through which water may flow. ";
        }

    }


}
