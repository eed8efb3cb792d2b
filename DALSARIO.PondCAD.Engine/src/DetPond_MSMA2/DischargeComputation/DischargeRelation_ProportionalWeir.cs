/*
 * Describes proportional weir flow at one stage from its head and the A, B and Y dimensions.
 * Discharge is computed on each read as 2.74 times the square root of A, times B, times the head
 * less a third of A. X is another derived value and is neither stored nor serialized. Only one
 * binary layout exists, and any other version number throws.
 */
using System;
using System.IO;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.PondCAD.Engine.DetPond_MSMA2.DischargeComputation
{
    public class DischargeRelation_ProportionalWeir: IDischargeRelation, IMESSerialize, IMESCopy<DischargeRelation_ProportionalWeir> 
    {
        public DischargeRelation_ProportionalWeir() { }

        public DischargeRelation_ProportionalWeir(double stage, double h, double a, double b, double y)
        {
            Stage = stage;
            H = h;
            A = a;
            B = b;
            Y = y;
        }
        
        /// <summary>
        /// Field order here must match DeserializeVer1: Stage, H, A, B, Y, TotalDischarge.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            int version = 1;

            writer.Write(version);
            writer.Write(Stage);
            writer.Write(H);
            writer.Write(A);
            writer.Write(B);
            writer.Write(Y);
            writer.Write(TotalDischarge);
        }

        private void DeserializeVer1(BinaryReader reader)
        {
            Stage = reader.ReadDouble();
            H = reader.ReadDouble();
            A = reader.ReadDouble();
            B = reader.ReadDouble();
            Y = reader.ReadDouble();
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

        public double Y { get; private set; }
        /// <summary>
        /// Atan2 gives the angle in radians, and Math.Pow with exponent 0.5 returns NaN for a
        /// negative angle, which happens when Y is negative.
        /// </summary>
        public double X => B * (1 - 0.315 * Math.Pow(Math.Atan2(Y, A), 0.5));
        public double A { get; private set; }
        public double B { get; private set; }
        public double Stage { get; private set; }
        public double H { get; private set; }
        /// <summary>
        /// No floor is applied, so a head below A/3 gives a negative flow. Example: A 0.09, B 0.5
        /// and H 0.33 give 2.74 × 0.3 × 0.5 × 0.30 ≈ 0.1233.
        /// </summary>
        public double Q => 2.74 * Math.Pow(A, 0.5) * B * (H - (A / 3));
        public double TotalDischarge { get; set; }

        public void CopyTo(DischargeRelation_ProportionalWeir target)
        {
            Utilities.Interface.Copy.CopyObject(this, target);
        }

        public void CopyFrom(DischargeRelation_ProportionalWeir source)
        {
            Utilities.Interface.Copy.CopyObject(source, this);
        }
    }
}
