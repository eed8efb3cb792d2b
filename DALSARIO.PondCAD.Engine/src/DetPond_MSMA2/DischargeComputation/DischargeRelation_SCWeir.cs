/*
 * Describes sharp-crested weir flow at one stage. Discharge is computed on each read as the
 * coefficient times the crest length less 0.1 times the head per end contraction, times the head
 * to the power 1.5. Serialization uses a single layout, and an unknown version throws
 * SerializeVersionNotFound.
 */
using System;
using System.IO;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.PondCAD.Engine.DetPond_MSMA2.DischargeComputation
{
    public class DischargeRelation_SCWeir : IDischargeRelation, IMESSerialize, IMESCopy<DischargeRelation_SCWeir>
	{
        public void Serialize(BinaryWriter writer)
        {
            int version = 1;

            writer.Write(version);
            writer.Write(Stage);
            writer.Write(H);
            writer.Write(B);
            writer.Write(Hc);
            // The count is written as a four-byte unsigned integer and must be read back with
            // ReadUInt32 to keep the following fields aligned.
            writer.Write(NEndContractions);
            writer.Write(Coefficient);
            writer.Write(TotalDischarge);
        }

        private void DeserializeVer1(BinaryReader reader)
        {
            Stage = reader.ReadDouble();
            H = reader.ReadDouble();
            B = reader.ReadDouble();
            Hc = reader.ReadDouble();
            NEndContractions = reader.ReadUInt32();
            Coefficient = reader.ReadDouble();
            TotalDischarge = reader.ReadDouble();
        }

        public void Deserialize(BinaryReader reader)
        {
            var version = reader.ReadInt32();
            switch (version)
            {
                case 1:
                    DeserializeVer1(reader);
                    return;
                default:
                    throw new SerializeVersionNotFound(version);
            }
        }

        public DischargeRelation_SCWeir() { }

        public DischargeRelation_SCWeir(double stage, double h, double b, double hc, uint nEndContractions, double coefficient)
        {
            Stage = stage;
            H = h;
            B = b;
            Hc = hc;
            NEndContractions = nEndContractions;
            Coefficient = coefficient;
        }
        public uint NEndContractions { get; private set; }
        public double Hc { get; private set; }
        public double Coefficient { get; private set; }
        public double B { get; private set; }
        public double Stage { get; private set; }
        public double H { get; private set; }
        /// <summary>
        /// Zero, negative or NaN heads give zero. Example: coefficient 1.84, length 1.0, two
        /// contractions and head 0.25 give 1.84 × 0.95 × 0.125 ≈ 0.2185. When contractions times
        /// head exceed ten times the length, the reduced length, and so Q, turns negative.
        /// </summary>
        public double Q => !(H > 0) ? 0 : Coefficient * (B - (0.1 * NEndContractions * H)) * Math.Pow(H, 1.5);
        public double TotalDischarge { get; set; }

        public void CopyTo(DischargeRelation_SCWeir target)
        {
            Utilities.Interface.Copy.CopyObject(this, target);
        }

        public void CopyFrom(DischargeRelation_SCWeir source)
        {
            Utilities.Interface.Copy.CopyObject(source, this);
        }
    }
}
