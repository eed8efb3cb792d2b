/*
 * Models a closed circular culvert made of one or more identical pipes of InnerDiameter, measured
 * in millimetres, and reports hydraulics in metres. The freeboard fixes a wetted angle Omega, and
 * both FlowAreaM2 and WettedPerimeterM evaluate circular-segment formulas at that angle.
 * FlowFunction derives the angle from a given depth and reuses the same formulas. MinH, the cover
 * plus the diameter, drives the node-depth checks in IsDimensionOK and DimensionNotOKMessage.
 * Serialize writes format 4, while Deserialize reads formats 1 to 4.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using DALSARIO.NodeBranchCompute.Data;
using DALSARIO.Parameters.DraNet.Drain;

namespace DALSARIO.Dranet.DranetEngine.DrainInfo
{
    [Description("PIPEC")]
    public class PipeCulvert : Drain, ICloseCoverDrain
    {
        private int VerCurr => 4;

        public double InnerDiameter { get; set; }

        /// <summary>
        /// Derived from the start node; Deserialize discards the value stored by the older formats.
        /// </summary>
        public double H => StartNodeDepth;

        private double MinCover { get; set; }
        private double MaterialThickness { get; set; }
        public double TotalMinCover => MinCover + MaterialThickness;

        /// <summary>
        /// Defaults to one pipe, a minimum cover of 300 and zero material thickness.
        /// </summary>
        public PipeCulvert()
            : this(new SumpInfo(), new SumpInfo(), new PipeCulvertDrain(), new RainfallInfo(), String.Empty, 1, 300, 0)
        {
        }

        public PipeCulvert(SumpInfo firstNode, SumpInfo secondNode, PipeCulvertDrain config, RainfallInfo rainfall, string partFamily, uint nOpening, double minCover, double materialThickness)
            : base(firstNode, secondNode, config, rainfall, partFamily)
        {
            NOpening = nOpening;
            MinCover = minCover;
            MaterialThickness = materialThickness;
        }

        /// <summary>
        /// Number of sewer opening
        /// </summary>
        public uint NOpening { get; private set; }

        internal override Dictionary<string, double> PropValues
        {
            get
            {
                var props = base.PropValues;
                props.Add("Phi", InnerDiameter);
                props.Add("NOpening", NOpening);
                return props;
            }
        }

        /// <summary>
        /// Distance from the pipe centre to the water surface, which sits FreeBoard below the
        /// crown.
        /// </summary>
        public double d => InnerDiameter / 2 - FreeBoard;

        /// <summary>
        /// Half of the dry angle at the crown.
        /// </summary>
        public double alpha => Math.Acos(d / (InnerDiameter / 2));

        /// <summary>
        /// Wetted angle: for InnerDiameter 600 and FreeBoard 100, d = 200, alpha = acos(200 / 300)
        /// ≈ 0.841 and Omega ≈ 4.601 rad; with no freeboard Omega is 2π, a full pipe.
        /// </summary>
        public double Omega => 2 * Math.PI - 2 * alpha;

        public override double HeightDimension => InnerDiameter;

        public override double Width => InnerDiameter;

        public override double MinH => TotalMinCover + InnerDiameter;

        public override double FlowAreaM2 => FlowAreaM3(Omega);

        /// <summary>
        /// Circular-segment area (θ − sin θ) r² / 2, multiplied by the number of pipes and
        /// converted from mm² to m²; the example angle gives about 0.252 m² per pipe.
        /// </summary>
        private double FlowAreaM3(double theta)
        {
            return (theta - Math.Sin(theta)) * Math.Pow(InnerDiameter / 2, 2) * NOpening / 2 / 1E6;
        }

        public override double WettedPerimeterM => WettedPerimeter(Omega);

        /// <summary>
        /// Arc length θ r per pipe in metres; the example gives 4.601 × 300 / 1000 ≈ 1.38 m per
        /// pipe.
        /// </summary>
        private double WettedPerimeter(double theta)
        {
            return theta * (InnerDiameter / 2) * NOpening / 1000;
        }

        protected internal override Func<double, double> FlowFunction => d1 =>
        {
            if (d1 == 0)
            {
                return 0;
            }
            // The radius is converted to metres because d1 is in metres; the helpers below take
            // only the resulting angle.
            var radiusM = (InnerDiameter / 2 / 1000);
            // 2 acos((r − d1) / r) is the wetted angle for water depth d1 above the invert; a
            // depth equal to the radius gives π.
            var flowAngle = 2 * Math.Acos((radiusM - d1) / radiusM);
            return ComputeFlow(() => WettedPerimeter(flowAngle), () => FlowAreaM3(flowAngle));
        };

        public override bool IsDimensionOK()
        {
            if (FlowAreaM2 <= 0)
            {
                return false;
            }

            var startDepth = StartNodeDepth;
            // Iterated invert levels are skipped; fixed nodes must be at least MinH deep.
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
        /// Builds the explanation for a fixed node shallower than MinH, with the depth recomputed
        /// from ground and invert levels; any other node gives an empty string.
        /// </summary>
        private string DimensionNotOkNodes(Sump sump, InvertLevelIterateConfig il)
        {
            var depth = sump.GroundLevel - il.InvertLevel;
            if (!il.Iterate && depth < MinH)
            {
                var sb = "";
                sb += "Drain " + Mark + " has caused drain depth to exceed its node " + sump.Mark + " depth, illogical depth\n";
                sb += "Drain " + Mark + " Depth=Cover+Phi=" + TotalMinCover + "+" + InnerDiameter.ToString("0.00") + "=" + MinH + "mm\n";
                sb += "Node " + sump.Mark + " Depth=GL-IL=" + sump.GroundLevel.ToString("0.00") + "-" + il.InvertLevel.ToString("0.00") + "=" + depth.ToString("0.00") + "mm\n";

                return sb;
            }
            return "";
        }

        public override string DimensionNotOKMessage()
        {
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

        /// <summary>
        /// Cover over the pipe at the shallower end, after subtracting the diameter and the wall
        /// thickness.
        /// </summary>
        public double CoverDepth => Math.Min(StartNodeDepth - InnerDiameter - MaterialThickness, EndNodeDepth - InnerDiameter - MaterialThickness);

        private void Serialize2(BinaryWriter writer)
        {
            Serialize1(writer);
            writer.Write(TotalMinCover);
        }

        private void Serialize3(BinaryWriter writer)
        {
            Serialize1(writer);
            writer.Write(MinCover);
            writer.Write(MaterialThickness);
            writer.Write(NOpening);
        }

        private void Serialize1(BinaryWriter writer)
        {
            base.Serialize(writer);
            writer.Write(InnerDiameter);
            writer.Write(H);
        }

        /// <summary>
        /// Format 4 drops H and writes cover, thickness and opening count directly after the
        /// diameter.
        /// </summary>
        private void Serialize4(BinaryWriter writer)
        {
            base.Serialize(writer);
            writer.Write(InnerDiameter);
            writer.Write(MinCover);
            writer.Write(MaterialThickness);
            writer.Write(NOpening);
        }

        public override void Serialize(BinaryWriter writer)
        {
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

                case 4:
                    Serialize4(writer);
                    break;

                default:
                    throw new Utilities.SerializeVersionNotFound(VerCurr);
            }
        }

        private void Deserialize4(BinaryReader reader)
        {
            base.Deserialize(reader);
            InnerDiameter = reader.ReadDouble();
            MinCover = reader.ReadDouble();
            MaterialThickness = reader.ReadDouble();
            NOpening = reader.ReadUInt32();
        }

        /// <summary>
        /// Format 2 stored TotalMinCover, which is read into MinCover while MaterialThickness keeps
        /// its current value.
        /// </summary>
        private void Deserialize2(BinaryReader reader)
        {
            Deserialize1(reader);
            // height total depth of min cover + overall dimension
            MinCover = reader.ReadDouble();
        }

        private void Deserialize3(BinaryReader reader)
        {
            Deserialize1(reader);
            MinCover = reader.ReadDouble();
            MaterialThickness = reader.ReadDouble();
            NOpening = reader.ReadUInt32();
        }

        private void Deserialize1(BinaryReader reader)
        {
            base.Deserialize(reader);
            // Older formats had no opening count, so one pipe is assumed; format 3 overwrites it
            // afterwards.
            NOpening = 1;
            InnerDiameter = reader.ReadDouble();
            // Skips the stored H, which is derived from the start-node depth.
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

                case 4:
                    Deserialize4(reader);
                    break;

                default:
                    throw new Utilities.SerializeVersionNotFound(version);
            }
        }
    }
}
