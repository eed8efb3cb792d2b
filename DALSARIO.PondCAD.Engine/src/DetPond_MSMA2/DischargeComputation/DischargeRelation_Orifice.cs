/*
 * Produces stage–discharge tables for rectangular and circular orifices, one row per stage, with
 * versioned binary persistence. Each Generate overload starts at the pond invert and raises the
 * stage by waterLevelIncrement for iteration rows. For each stage it works out the head over the
 * orifice centre and computes Q from the orifice equation in CalcDischarge. The rectangular
 * overload can instead hand a partly submerged opening to the broad-crested weir calculation.
 * Every row's TotalDischarge is set to its own Q.
 */
using System;
using System.Collections.Generic;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.PondCAD.Engine.DetPond_MSMA2.DischargeComputation
{
    public class DischargeRelation_Orifice : IDischargeRelation, IMESSerialize, IMESCopy<DischargeRelation_Orifice>
    {
        public static IList<IDischargeRelation> Generate(double pondInvLevel, double orificeHeight, double orificeWidth, double orificeDepth, int numberOfOrifice,
                                                        OutletEquationSettings outletEqSettings,
                                                        double waterLevelIncrement, int iteration)
        {
            // This is the area of all openings combined, so Q and F already cover numberOfOrifice
            // identical orifices.
            var orificeSectionalArea = orificeDepth * orificeWidth * numberOfOrifice;
            var resultList = new List<IDischargeRelation>();
            var stage = pondInvLevel;

            for (int n = 0; n < iteration; n++)
            {
                IDischargeRelation dr;
                // While the setting is on and the water is below the top of the opening (invert +
                // orificeHeight + orificeDepth), the opening is treated as a broad-crested weir.
                // Its crest is the orifice sill and its width is the combined width of every
                // orifice.
                if (outletEqSettings.UseBCWeirOrificePartialOpening
                    && stage < pondInvLevel + orificeHeight + orificeDepth)
                {
                    dr = DischargeRelationBCWeirGenerator.CalculateBCWeirRelation(stage, orificeWidth * numberOfOrifice, pondInvLevel + orificeHeight, outletEqSettings);
                }
                else
                {
                    // Head is measured to the centre of the opening and rounded to four places.
                    // Example: orificeHeight 0.5, orificeDepth 0.2 and a stage 1.0 above the
                    // invert give h = 1.0 - 0.6 = 0.4. That stage is not below 0.7, so this branch
                    // runs even with partial opening on.
                    var h = Math.Round((stage - (pondInvLevel + orificeHeight + orificeDepth / 2)), 4);
                    // Stages below the centre would give a negative head, and the square root in
                    // CalcDischarge needs h at or above zero.
                    if (h < 0) h = 0;

                    dr = DischargeRelationOrifice(outletEqSettings, stage, h, orificeSectionalArea);
                }
                dr.TotalDischarge = dr.Q;
                resultList.Add(dr);
                // The running stage is left unrounded; only the stored Stage is rounded.
                stage += waterLevelIncrement;
            }
            return resultList;
        }

        /// <summary>
        /// Builds one rectangular-orifice row. H is stored as passed, and F keeps the part of the
        /// discharge that does not depend on head.
        /// </summary>
        private static DischargeRelation_Orifice DischargeRelationOrifice(OutletEquationSettings outletEqSettings, double stage, double h, double orificeSectionalArea)
        {
            var drOIF = new DischargeRelation_Orifice()
            {
                Stage = Math.Round(stage, 4),
                H = h,
                Cd = outletEqSettings.OrificeEqConstant,
                A1 = orificeSectionalArea,
            };
            double f = 0;
            double q = 0;
            if (h >= 0)
            {
                q = CalcDischarge(orificeSectionalArea, outletEqSettings.OrificeEqConstant, h, out f);
            }
            drOIF.F = f;
            drOIF.Q = q;
            return drOIF;
        }

        #region Circle Orifice

        public static IList<IDischargeRelation> Generate(double pondInvLevel, double orificeHeight, double orificeDia, int numberOfOrifice,
                                                        OutletEquationSettings outletEqSettings,
                                                        double waterLevelIncrement, int iteration)
        {
            // Area is pi * (d / 2)^2 times the count. Unlike the rectangular overload there is no
            // partial-opening weir branch, so stages below the centre simply give zero flow.
            var orificeSectionalArea = Math.PI * Math.Pow(orificeDia / 2, 2) * numberOfOrifice;
            var resultList = new List<IDischargeRelation>();
            var stage = pondInvLevel;

            for (int n = 0; n < iteration; n++)
            {
                // Head is taken to the circle centre, which sits orificeHeight + orificeDia / 2
                // above the invert.
                var h = Math.Round((stage - (pondInvLevel + orificeHeight + orificeDia / 2)), 4);
                if (h < 0) h = 0;

                var dr = new DischargeRelation_Orifice()
                {
                    Stage = Math.Round(stage, 4),
                    H = h,
                    Cd = outletEqSettings.OrificeEqConstant,
                    A1 = orificeSectionalArea,
                };
                double f = 0;
                double q = 0;
                if (h >= 0)
                {
                    q = CalcDischarge(orificeSectionalArea, outletEqSettings.OrificeEqConstant, h, out f);
                }
                dr.F = f;
                dr.Q = q;
                dr.TotalDischarge = q;
                resultList.Add(dr);
                stage += waterLevelIncrement;
            }
            return resultList;
        }


        /// <summary>
        /// Applies the orifice equation Q = Cd * A * sqrt(2g) * sqrt(h). The head-independent
        /// factor is returned through fValue so each row can show it. With h = 0.4, Q = F *
        /// sqrt(0.4), about 0.632 * F.
        /// </summary>
        private static double CalcDischarge(double orificeSectionalArea, double Cd, double height, out double fValue)
        {
            // fValue to be passed into Table Gen output
            fValue = Cd * orificeSectionalArea * Math.Sqrt(2 * Globals.g);

            return fValue * Math.Sqrt(height);
        }

        #endregion

        #region IDischargeRelation Members

        public double Stage { get; private set; }

        private double Cd { get; set; }

        public double H { get; private set; }

        public double F { get; private set; }

        private double A1 { get; set; }

        public double Q { get; set; }

        public double TotalDischarge { get; set; }

        #endregion

        #region IMESData Members

        //  2015-07-09 TotalDischarge added
        private const int VERSION = 2;

        /// <summary>
        /// Writes the version first and then the fields in a fixed order that Deserialize must read
        /// back identically; Q sits between A1 and TotalDischarge.
        /// </summary>
        public void Serialize(System.IO.BinaryWriter writer)
        {
            writer.Write(VERSION);
            // version 1
            writer.Write(Stage);
            writer.Write(Cd);
            writer.Write(H);
            writer.Write(F);
            writer.Write(A1);
            // version 2 -- Q also available to serialize
            writer.Write(Q);
            writer.Write(TotalDischarge);
        }

        public void Deserialize(System.IO.BinaryReader reader)
        {
            // Version 1 data has no Q, so Q keeps its current value. Any version other than 1 or 2
            // reads nothing past the version number.
            var version = reader.ReadInt32();
            switch (version)
            {
                case 1:
                    Stage = reader.ReadDouble();
                    Cd = reader.ReadDouble();
                    H = reader.ReadDouble();
                    F = reader.ReadDouble();
                    A1 = reader.ReadDouble();
                    this.TotalDischarge = reader.ReadDouble();
                    break;
                case 2:
                    Stage = reader.ReadDouble();
                    Cd = reader.ReadDouble();
                    H = reader.ReadDouble();
                    F = reader.ReadDouble();
                    A1 = reader.ReadDouble();
                    Q = reader.ReadDouble();
                    this.TotalDischarge = reader.ReadDouble();
                    break;
            }
        }

        #endregion

        #region IMESCopy<DischargeRelation_Orifice> Members

        public void CopyTo(DischargeRelation_Orifice target)
        {
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(DischargeRelation_Orifice source)
        {
            Copy.CopyObject(source, this);
        }

        #endregion
    }
}
