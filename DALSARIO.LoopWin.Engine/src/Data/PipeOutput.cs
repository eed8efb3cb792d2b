/*
 * Holds one pipe's hydraulic result (flow, size, Hazen–Williams coefficient, lengths, levels) with
 * metric conversions, plus a PipeOutputs container for a list of them. Velocity and HeadLoss are
 * computed from flow and size unless a value has been assigned, in which case the stored value
 * wins. Binary serialization is layered: each version writer calls the previous one and appends
 * fields, and each reader mirrors that order. Writers and readers must therefore stay in lockstep.
 * The node-based helpers sign the flow and pick the far end relative to a given node name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DALSARIO.LoopWin.Data.Pipes;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.LoopWin.Data
{
    public class PipeOutput : IMESSerialize
    {
        public string PipeNo { get; set; }
        public string PipePostFix { get; set; }

        /// <summary>
        /// A space is added only when a postfix exists: "12" and "A" give "12 A", while a null
        /// postfix gives "12".
        /// </summary>
        public string PipeNoWithPostFix => PipeNo + (PipePostFix != null ? " " + PipePostFix : "");
        public string FromNode { get; set; }
        public string ToNode { get; set; }

        public double LengthMM { get; set; }
        public double LengthinM => LengthMM / 1000;

        /// <summary>
        /// Hypotenuse of the plan length and the level difference, so both must share units: 3000
        /// and 4000 give 5000.
        /// </summary>
        public double Length3DMM => Math.Sqrt(Math.Pow(LengthMM, 2) + Math.Pow(ZDifferenceLevel, 2));
        public double Length3DM => Length3DMM / 1000;


        public double DiameterMM { get; set; }
        public double HazenWilliamConstant { get; set; }
        public double FLOWls { get; set; }

        public string PipeType { get; set; }

        public PipeCategoryOutput AdditionalOutput { get; set; }

        internal int Version => 4;

        public override int GetHashCode()
        {
            return PipeNo.GetHashCode() ^ FromNode.GetHashCode() ^ ToNode.GetHashCode() ^ LengthMM.GetHashCode()
                   ^ DiameterMM.GetHashCode() ^ HazenWilliamConstant.GetHashCode() ^ FLOWls.GetHashCode() *
                   HeadLoss.GetHashCode();
        }

        /// <summary>
        /// Equality covers identity, geometry and hydraulic fields plus HeadLoss; PipeType,
        /// ZDifferenceLevel, the postfixes, the velocity and AdditionalOutput do not affect it.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is PipeOutput)) return false;
            var dr = (PipeOutput)obj;

            if (PipeNo != dr.PipeNo) return false;
            if (FromNode != dr.FromNode) return false;
            if (ToNode != dr.ToNode) return false;
            if (LengthMM != dr.LengthMM) return false;
            if (DiameterMM != dr.DiameterMM) return false;
            if (HazenWilliamConstant != dr.HazenWilliamConstant) return false;
            if (FLOWls != dr.FLOWls) return false;
            if (!HeadLoss.Equals(dr.HeadLoss)) return false;
            return true;
        }


        public double AreaMM2 => Math.PI * DiameterMM * DiameterMM / 4;

        public double GetFlowls(string node)
        {
            // Flow counts as positive at ToNode and negative at FromNode: FLOWls 5 gives 5 for
            // ToNode and -5 for FromNode, and any other name throws.
            if (node == ToNode)
            {
                return FLOWls;
            }
            else if (node == FromNode)
            {
                return -FLOWls;
            }
            else
            {
                throw new System.Exception("node not found");
            }
        }
        /// <summary>
        /// Hazen–Williams head loss in metres, with Q in m³/s, L and D in m, and C unitless. The
        /// caller here converts Q from l/s to m³/s.
        /// </summary>
        public static double Computehf(double Q, double C, double L, double D)
        {
            //https://en.wikipedia.org/wiki/Hazen%E2%80%93Williams_equation
            //m
            double hf = 10.7 * Math.Pow(Q / C, 1.85) * L * Math.Pow(D, -4.87);
            return hf;
        }

        public void ComputeHeadLoss(out double hf, out double hfPerQ, string toNode)
        {
            // Zero flow returns early, which avoids dividing by FLOWls below and skips the node
            // lookup, so an unknown node does not throw here.
            if (FLOWls == 0)
            {
                hf = 0;
                hfPerQ = 0;
            }
            else
            {
                // The magnitude comes from Computehf with flow in m³/s and sizes in m; the sign
                // follows GetFlowls for the given node.
                hf = Math.Sign(GetFlowls(toNode)) * Computehf(Math.Abs(FlowInMS), HazenWilliamConstant, LengthinM, DiamaterInM);

                // Head loss per l/s of flow, never negative.
                hfPerQ = Math.Abs(hf / FLOWls);
            }
            
        }

        public double ZDifferenceLevel { get; set; }

        public double DiamaterInM => DiameterMM * 0.001;
        public double FlowInMS => FLOWls * 0.001;
        public double AreaInM2 => AreaMM2 * 1e-6;
        private double? _setVelocity;
        public double Velocity
        {
            get
            {
                if (_setVelocity.HasValue) return _setVelocity.Value;
                // Flow in m³/s divided by area in m²: 10 l/s in a 150 mm pipe gives 0.01 / 0.01767
                // ≈ 0.57 m/s.
                return FlowInMS / AreaInM2;
            }
            set { _setVelocity = value; }
        }
        public string VelocityPostFix { get;  set; }
        private HeadLoss? _setHeadLoss;
        public HeadLoss HeadLoss
        {
            get
            {
                if (_setHeadLoss.HasValue) return _setHeadLoss.Value;

                // Hazen–Williams loss per 1000 m of pipe, using absolute flow: Q = 10 l/s, C = 100
                // and D = 150 mm give about 4.4 m.
                double hf = 10.67 * Math.Pow(Math.Abs(FlowInMS) / HazenWilliamConstant, 1.85) * Math.Pow(1 / DiamaterInM, 4.87) * 1000;
                // Scales the per-kilometre loss by the pipe length in m, so 4.4 over 500 m gives
                // 2.2.
                double hfUQ = hf * LengthinM / 1000;
                return new HeadLoss(hf, hfUQ, "");
            }
            set{ _setHeadLoss = value; }

        }

        public string GetNextNode(string currNode)
        {
            // Returns the opposite end; a name matching neither end throws.
            if (ToNode == currNode) return FromNode;
            else if (FromNode == currNode) return ToNode;
            else throw new NotImplementedException();
        }

        public PipeOutput()
        {
            // The defaults keep the strings non-null, because SerializeVer1 and SerializeVer2
            // write PipeNo, the node names, VelocityPostFix and PipeType without null checks.
            PipeNo = "1"; FromNode = "1"; ToNode = "2";
            LengthMM = 8; DiameterMM = 150; HazenWilliamConstant = 100;
            FLOWls = 0;
            VelocityPostFix = "LO";
            PipeType = "";
        }

        public void Serialize(BinaryWriter writer)
        {
            // The version is written first so that Deserialize can pick the matching reader;
            // Version is fixed at 4, so new data always uses the version 4 layout.
            writer.Write(Version);
            switch (Version)
            {
                case 1:
                    SerializeVer1(writer);
                    break;
                case 2:
                    SerializeVer2(writer);
                    break;
                case 3:
                    SerializeVer3(writer);
                    break;
                case 4:
                    SerializeVer4(writer);
                    break;
                default:
                    SerializeVer2(writer);
                    break;
            }
        }

        private void SerializeVer4(BinaryWriter writer)
        {
            SerializeVer3(writer);

            // A null AdditionalOutput is written as a RegularPipeOutput, so the stream always
            // carries a category object at this point.
            SerializeHelper.SerializeWithType<PipeCategoryOutput>(AdditionalOutput ?? new RegularPipeOutput(), writer);

            // Each optional value is preceded by a presence flag, which Deserialize4 reads to
            // decide whether the value follows.
            writer.Write(PipePostFix != null);
            if (PipePostFix != null) writer.Write(PipePostFix);

            writer.Write(_setHeadLoss.HasValue);
            if(_setHeadLoss != null)_setHeadLoss.Value.Serialize(writer);

            writer.Write(_setVelocity.HasValue);
            if (_setVelocity.HasValue) writer.Write(_setVelocity.Value);

        }

       

        private void SerializeVer3(BinaryWriter writer)
        {
            SerializeVer2(writer);
            writer.Write(ZDifferenceLevel);
        }

        private void SerializeVer1(BinaryWriter writer)
        {
            writer.Write(PipeNo);
            writer.Write(FromNode);
            writer.Write(ToNode);
            writer.Write(LengthMM);
            writer.Write(DiameterMM);
            writer.Write(HazenWilliamConstant);
            writer.Write(FLOWls);

            // Writes the current Velocity and HeadLoss, whether assigned or computed.
            writer.Write(Velocity);
            writer.Write(VelocityPostFix);
            HeadLoss.Serialize(writer);
        }

        private void SerializeVer2(BinaryWriter writer)
        {
            SerializeVer1(writer);
            writer.Write(PipeType);
        }

        public void Deserialize(BinaryReader reader)
        {
            // Versions 1 to 4 are read by chained readers that consume fields in the order the
            // writers produced them; any other version throws SerializeVersionNotFound.
            int version = reader.ReadInt32();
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
                    throw new SerializeVersionNotFound(version);
            }
        }

        private void Deserialize4(BinaryReader reader)
        {
            Deserialize3(reader);
            AdditionalOutput = SerializeHelper.DeserializeWithType<PipeCategoryOutput>(reader);

            // Optional fields are read only when their flag is true, as in SerializeVer4; assigned
            // values go back into the backing fields so that the getters return them.
            if (reader.ReadBoolean()) PipePostFix = reader.ReadString();
            if (reader.ReadBoolean())
            {
                var headLoss = new HeadLoss();
                headLoss.Deserialize(reader);
                _setHeadLoss = headLoss;
            }
            if (reader.ReadBoolean())
            {
                _setVelocity = reader.ReadDouble();
            }
        }

        private void Deserialize3(BinaryReader reader)
        {
            Deserialize2(reader);
			ZDifferenceLevel = reader.ReadDouble();
		}

        private void Deserialize2(BinaryReader reader)
        {
            Deserialize1(reader);
            PipeType = reader.ReadString();
        }

        private void Deserialize1(BinaryReader reader)
        {
           PipeNo = reader.ReadString();
            FromNode = reader.ReadString();
            ToNode = reader.ReadString();
            LengthMM = reader.ReadDouble();
            DiameterMM = reader.ReadDouble();
            HazenWilliamConstant = reader.ReadDouble();
            FLOWls = reader.ReadDouble();

            // Consumes the velocity double that SerializeVer1 writes after FLOWls, keeping the
            // reader aligned with the fields that follow.
            var version = reader.ReadDouble();
            VelocityPostFix = reader.ReadString();
            HeadLoss.Deserialize(reader);
        }
     

    }

    public class PipeOutputs : IMESSerialize
    {
        public List<PipeOutput> Pipes { get; set; }

        public PipeOutputs()
        {
            Pipes = new List<PipeOutput>();
        }

        /// <summary>
        /// Returns the largest per-kilometre head loss; LINQ Max throws InvalidOperationException
        /// when Pipes is empty.
        /// </summary>
        public double MaxHeadLossPerKM()
        {
            return Pipes.Max(pipe => pipe.HeadLoss.HeadLossPerKM);
        }

        public void Serialize(BinaryWriter writer)
        {
            int version = 1;
            writer.Write(version);
            // The count goes before the pipes so that Deserialize1 knows how many to read.
            writer.Write(Pipes.Count);
            foreach (var pipe in Pipes)
            {
                pipe.Serialize(writer);
            }
        }

        public void Deserialize(BinaryReader reader)
        {
            int version = reader.ReadInt32();
            // An unknown version is ignored, which leaves Pipes unchanged and reads nothing past
            // the version number.
            switch (version)
            {
                case 1:
                    Deserialize1(reader);
                    break;
                default:
                    break;
            }
        }
        private void Deserialize1(BinaryReader reader)
        {
            int count = reader.ReadInt32();
            // Existing entries are cleared first, so deserializing replaces the list rather than
            // appending to it.
            Pipes.Clear();
            for (int i = 0; i < count; i++)
            {
                var pipe = new PipeOutput();
                pipe.Deserialize(reader);
                Pipes.Add(pipe);
            }
        }

        public int count => Pipes.Count;



        public void Add(PipeOutput item)
        {
            Pipes.Add(item);
        }

        public PipeOutput this[int index] => Pipes[index];
    }
}
