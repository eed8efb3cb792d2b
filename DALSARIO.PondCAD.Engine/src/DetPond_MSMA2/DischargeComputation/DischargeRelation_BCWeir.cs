/*
 * Describes broad-crested weir flow at one stage. Discharge is width times head to the power 1.5
 * times the coefficient, recomputed on each read. Apart from TotalDischarge, which is publicly
 * settable, the values are fixed at construction or deserialization. The binary form has four
 * layouts, and Deserialize reads all of them.
 */
using System;
using System.IO;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.PondCAD.Engine.DetPond_MSMA2.DischargeComputation
{
    public class DischargeRelation_BCWeir: IDischargeRelation, IMESSerialize, IMESCopy<DischargeRelation_BCWeir>
    {
        public DischargeRelation_BCWeir() 
        {
        }

        public DischargeRelation_BCWeir(double stage, double h, double b, double coefficient)
        {
            Stage = stage;
            H = h;
            B = b;
            Coefficient = coefficient;
        }

        public double Stage { get; private set; }
        public double B { get; private set; }

        /// <summary>
        /// Height of water above weir
        /// </summary>
        public double H { get; private set; }
        /// <summary>
        /// A head that is zero, negative or NaN gives zero, since !(H &gt; 0) is true in all three
        /// cases.
        /// </summary>
        public double Hp => !(H > 0) ? 0 : Math.Pow(H, 1.5);
        public double Coefficient { get; private set; }
        /// <summary>
        /// Example: width 2, head 0.25 and coefficient 1.7 give Hp 0.125 and Q 0.425.
        /// </summary>
        public double Q => B * Hp * Coefficient;

        /// <summary>
        /// Total Discharge accumulated 
        /// Since this class represents the "relationship" of a weir.
        /// We can also store the total discharge because we can know it by a certain W.L
        /// That is why we have this property here..
        /// </summary>
        public double TotalDischarge { get; set; }

        public void CopyTo(DischargeRelation_BCWeir target)
        {
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(DischargeRelation_BCWeir source)
        {
            Copy.CopyObject(source, this);
        }

        /// <summary>
        /// Writes the version 4 layout; case 4 in Deserialize must read the same five doubles in
        /// the same order.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            int version = 4;

            writer.Write(version);
            writer.Write(Stage);
            writer.Write(B);
            writer.Write(H);
            writer.Write(Coefficient);
            writer.Write(TotalDischarge);
        }

        public void Deserialize(BinaryReader reader)
        {
            // An unknown version returns right after the version number, leaving properties at
            // their current values and the remaining bytes unread.
            var version = reader.ReadInt32();
            switch (version) {
                default:
                    return;
                case 1:
                    Stage = reader.ReadDouble();
                    B = reader.ReadDouble();
                    H = reader.ReadDouble();
                    // Version 1 and 2 streams carry an extra double after the head; it is read and
                    // discarded so later fields stay aligned.
                    reader.ReadDouble();
                    Coefficient = reader.ReadDouble();
                    TotalDischarge = reader.ReadDouble();
                    return;
                case 2:
                    Stage = reader.ReadDouble();
                    B = reader.ReadDouble();
                    H = reader.ReadDouble();
                    reader.ReadDouble();
                    Coefficient = reader.ReadDouble();
                    TotalDischarge = reader.ReadDouble();
                    // Version 2 also ends with a trailing double that is skipped.
                    reader.ReadDouble();
                    return;
                case 3:
                    Stage = reader.ReadDouble();
                    B = reader.ReadDouble();
                    H = reader.ReadDouble();
                    Coefficient = reader.ReadDouble();
                    // In version 3 the extra double comes after the coefficient instead.
                    reader.ReadDouble();
                    TotalDischarge = reader.ReadDouble();
                    return;
                case 4:
                    Stage = reader.ReadDouble();
                    B = reader.ReadDouble();
                    H = reader.ReadDouble();
                    Coefficient = reader.ReadDouble();
                    TotalDischarge = reader.ReadDouble();
                    return;
            }
        }
    }
}
