/*
 * Models a closed rectangular culvert made of one or more identical box openings between two
 * sumps, with dimensions in millimetres and hydraulic results in metres. D, W and NOpening feed
 * FlowAreaM2 and WettedPerimeterM. FlowFunction applies the same formulas at any water depth
 * through the base class's ComputeFlow. MinH adds the cover and wall thickness to D, and it drives
 * both IsDimensionOK and the per-node text in DimensionNotOKMessage. Serialize always writes
 * format 3, while Deserialize reads formats 1 to 3.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using DALSARIO.NodeBranchCompute.Data;
using DALSARIO.Parameters.DraNet.Drain;
using DALSARIO.Utilities;

namespace DALSARIO.Dranet.DranetEngine.DrainInfo
{
    [Description("BOXC")]
    public class BoxCulvert : Drain, ICloseCoverDrain
    {
        /// <summary>
        /// Defaults to one opening, a minimum cover of 300 and zero material thickness.
        /// </summary>
        public BoxCulvert()
            : this(new SumpInfo(), new SumpInfo(), new BoxCulvertDrain(), new RainfallInfo(), String.Empty, 1, 300, 0)
        {
        }

        public BoxCulvert(SumpInfo firstNode, SumpInfo secondNode, BoxCulvertDrain config, RainfallInfo rainfallInfo, string partFamily, uint nOpening, double minCover, double materialThickness)
            : base(firstNode, secondNode, config, rainfallInfo, partFamily)
        {
            NOpening = nOpening;
            MinCover = minCover;
            MaterialThickness = materialThickness;
        }

        /// <summary>
        /// Number of box opening
        /// </summary>
        public uint NOpening { get; private set; }
        private double MinCover { get; set; }
        private double MaterialThickness { get; set; }
        /// <summary>
        /// This is the Cover term used by MinH and shown in the depth message; with the defaults it
        /// is 300 + 0 = 300.
        /// </summary>
        public double TotalMinCover => MinCover + MaterialThickness;
        public double D { get; set; }
        public double W { get; set; }
        /// <summary>
        /// Derived from the start node, so deserialization reads the stored value and discards it.
        /// </summary>
        public double H => StartNodeDepth;

        public override double HeightDimension => D;

        public override double Width => W;

        /// <summary>
        /// Smallest node depth that fits the box plus its cover: D 600 with MinCover 300 and
        /// thickness 0 gives 900.
        /// </summary>
        public override double MinH => D + TotalMinCover;
        /// <summary>
        /// Cover left at the shallower end: start depth 1200, end depth 1100, D 600 and thickness
        /// 50 give min(550, 450) = 450.
        /// </summary>
        public double CoverDepth => Math.Min(StartNodeDepth - D - MaterialThickness, EndNodeDepth - D - MaterialThickness);

        /// <summary>
        /// Freeboard is removed from D before converting to metres: D 600, FreeBoard 100, W 1200
        /// and two openings give 0.5 × 1.2 × 2 = 1.2 m².
        /// </summary>
        public override double FlowAreaM2 => FlowArea((D - FreeBoard) / 1000);

        /// <summary>
        /// Takes the water height in metres while W stays in millimetres, hence the division by
        /// 1000, and sums over every opening.
        /// </summary>
        private double FlowArea(double height)
        {
            return height * W / 1000 * NOpening;
        }

        public double WettedPerimeterSingleOpeningM => WettedPerimeterM / NOpening;

        public override double WettedPerimeterM
        {
            get
            {
                // With a freeboard the water surface is free, so only the two walls and the floor
                // are wetted; without one the box counts as running full and its roof is wetted
                // too.
                if (FreeBoard != 0)
                {
                    return WettedOpenPerimeter((D - FreeBoard) / 1000);
                }

                // Full perimeter in metres: D 600, W 1200 and two openings give 2 × 1800 × 2 /
                // 1000 = 7.2 m, against 4.4 m for the same box with a freeboard of 100.
                return 2 * (D + W) * NOpening / 1000;
            }
        }

        private double WettedOpenPerimeter(double height)
        {
            return ((2 * height + W / 1000) * NOpening);
        }

        internal override Dictionary<string, double> PropValues
        {
            get
            {
                // Extends the base dictionary; Dictionary.Add throws if the base already holds any
                // of these keys.
                var props = base.PropValues;
                props.Add("W", W);
                props.Add("D", D);
                props.Add("NOpening", NOpening);

                return props;
            }
        }

        /// <summary>
        /// The depth d1 is in metres; zero depth returns zero flow without calling ComputeFlow, and
        /// any other depth uses the open-channel perimeter rather than the full-box one.
        /// </summary>
        protected internal override Func<double, double> FlowFunction =>
            d1 => d1 == 0 ? 0 : ComputeFlow(() => WettedOpenPerimeter(d1), () => FlowArea(d1));

        public override bool IsDimensionOK()
        {
            if (FlowAreaM2 <= 0)
            {
                return false;
            }

            var startDepth = StartNodeDepth;
            // Nodes whose invert level is iterated are skipped because their depth is not fixed;
            // every other node must be at least MinH deep.
            if (!StartNodeIL.Iterate && startDepth < MinH)
            {
                return false;
            }
            var endDepth = EndNodeDepth;
            if (!EndNodeIL.Iterate && endDepth < MinH)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Recomputes the node depth from ground and invert levels and returns the explanation only
        /// when this node is fixed and too shallow, otherwise an empty string.
        /// </summary>
        private string DimensionNotOkNodes(Sump sump, InvertLevelIterateConfig il)
        {
            var startDepth = sump.GroundLevel - il.InvertLevel;
            if (!il.Iterate && startDepth < MinH)
            {
                var sb = "";
                sb += "Drain " + Mark + " has caused drain depth to exceed its node " + sump.Mark +
                      " depth, illogical depth\n";
                sb += "Drain " + Mark + " Depth=Cover+Phi=" + TotalMinCover + "+" + D.ToString("0.00") + "=" +
                      MinH + "mm\n";
                sb += "Node " + sump.Mark + " Depth=GL-IL=" + sump.GroundLevel.ToString("0.00") + "-" +
                      il.InvertLevel.ToString("0.00") + "=" + startDepth.ToString("0.00") + "mm\n";

                return sb;
            }

            return "";
        }

        public override string DimensionNotOKMessage()
        {
            // Only the node-depth condition produces text below, one block per offending node.
            if (IsDimensionOK())
            {
                return "";
            }

            // Start node
            var sb = "";
            sb += DimensionNotOkNodes(StartNode, StartNodeIL);
            sb += DimensionNotOkNodes(EndNode, EndNodeIL);


            return sb;
        }

        private void Serialize1(BinaryWriter binaryWriter)
        {
            base.Serialize(binaryWriter);
            binaryWriter.Write(D);
            binaryWriter.Write(W);
            binaryWriter.Write(H);
        }

        private void Serialize2(BinaryWriter binaryWriter)
        {
            Serialize1(binaryWriter);
            binaryWriter.Write(TotalMinCover);
        }

        /// <summary>
        /// Format 3 writes the format-1 fields, then cover, thickness and opening count as separate
        /// values.
        /// </summary>
        private void Serialize3(BinaryWriter binaryWriter)
        {
            Serialize1(binaryWriter);
            binaryWriter.Write(MinCover);
            binaryWriter.Write(MaterialThickness);
            binaryWriter.Write(NOpening);
        }


        public override void Serialize(BinaryWriter writer)
        {
            // The version tag comes first so Deserialize can pick the matching layout.
            writer.Write(VerCurr);
            switch (VerCurr)
            {
                case 1:
                    Serialize1(writer);
                    break;

                case 2:
                    Serialize2(writer);
                    break;

                case 3:
                    Serialize3(writer);
                    break;

                default:
                    throw new SerializeVersionNotFound(VerCurr);
            }
        }

        private int VerCurr => 3;

        private void Deserialize3(BinaryReader reader)
        {
            Deserialize1(reader);
            MinCover = reader.ReadDouble();
            MaterialThickness = reader.ReadDouble();
            NOpening = reader.ReadUInt32();
        }

        /// <summary>
        /// Format 2 stored TotalMinCover, so the combined value lands in MinCover and
        /// MaterialThickness keeps its current value.
        /// </summary>
        private void Deserialize2(BinaryReader reader)
        {
            Deserialize1(reader);
            // height total depth of min cover + overall dimension
            MinCover = reader.ReadDouble();
        }

        private void Deserialize1(BinaryReader reader)
        {
            // Format 1 had no opening count, so one opening is assumed; format 2 keeps this, and
            // format 3 overwrites it afterwards.
            NOpening = 1;
            base.Deserialize(reader);

            D = reader.ReadDouble();
            W = reader.ReadDouble();
            // Skips the H value written by Serialize1.
            reader.ReadDouble();
        }

        public override void Deserialize(BinaryReader reader)
        {
            var version = reader.ReadInt32();
            switch (version)
            {
                case 1:
                    Deserialize1(reader);
                    break;

                case 2:
                    Deserialize2(reader);
                    break;

                case 3:
                    Deserialize3(reader);
                    break;

                default:
                    throw new SerializeVersionNotFound(version);
            }
        }
    }
}
