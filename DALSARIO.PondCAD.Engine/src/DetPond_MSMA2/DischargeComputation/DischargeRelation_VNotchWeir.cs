/*
 * Describes V-notch weir flow at one stage from the head and the notch angle in degrees. Discharge
 * is computed on each read as 1.38 times the tangent of half the angle, times the head to the
 * power 2.5. Version 2 streams add TotalDischarge after the version 1 fields, so reading reuses
 * the version 1 reader and then takes one more double.
 */
using System;
using System.IO;
using DALSARIO.Geometry;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.PondCAD.Engine.DetPond_MSMA2.DischargeComputation
{
    public class DischargeRelation_VNotchWeir : IDischargeRelation, IMESSerialize, IMESCopy<DischargeRelation_VNotchWeir>
    {
        public DischargeRelation_VNotchWeir()
        {
        }

        public void Serialize(BinaryWriter writer)
        {
            var version = 2;

            writer.Write(version);
            writer.Write(Stage);
            writer.Write(H);
            writer.Write(ThetaDegree);
            writer.Write(TotalDischarge);
        }

        private void DeserializeVer1(BinaryReader reader)
        {
            Stage = reader.ReadDouble();
            H = reader.ReadDouble();
            ThetaDegree = reader.ReadDouble();
        }

        private void DeserializeVer2(BinaryReader reader)
        {
            DeserializeVer1(reader);
            TotalDischarge = reader.ReadDouble();
        }

        public void Deserialize(BinaryReader reader)
        {
            var version = reader.ReadInt32();
            switch (version)
            {
                case 1:
                    // Version 1 data has no total discharge, so TotalDischarge keeps its prior
                    // value, which is zero on a fresh instance.
                    DeserializeVer1(reader);
                    return;
                case 2:
                    DeserializeVer2(reader);
                    return;
                default:
                    throw new SerializeVersionNotFound(version);
            }
        }

        public DischargeRelation_VNotchWeir(double stage, double h, double thetaDegree)
        {
            Stage = stage;
            H = h;
            ThetaDegree = thetaDegree;
        }

        public double ThetaDegree { get; private set; }

        /// <summary>
        /// Math.Tan works in radians, hence the conversion from the stored degrees.
        /// </summary>
        private double ThetaRad => XMath.Deg2Rad(ThetaDegree);

        public double Stage { get; private set; }

        public double H { get; private set; }

        /// <summary>
        /// The head is not clamped here, and Math.Pow returns NaN for a negative head. Example: 90
        /// degrees and head 0.2 give 1.38 × tan 45° × 0.2^2.5 ≈ 1.38 × 1 × 0.0179 ≈ 0.0247.
        /// </summary>
        public double Q => 1.38 * Math.Tan(ThetaRad / 2) * Math.Pow(H, 2.5);

        public double TotalDischarge { get; set; }

        public void CopyTo(DischargeRelation_VNotchWeir target)
        {
            Utilities.Interface.Copy.CopyObject(this, target);
        }

        public void CopyFrom(DischargeRelation_VNotchWeir source)
        {
            Utilities.Interface.Copy.CopyObject(source, this);
        }
    }
}
