/*
 * Builds stage-discharge rows for orifice outlets. Each Generate overload steps the stage upward
 * from the pond invert a fixed number of times and measures head above a starting water level.
 * CalcDischarge then turns that head into a flow with the orifice equation. One overload uses a
 * rectangular opening (width × depth) and the other a circular one (diameter), each multiplied by
 * the number of openings. Rows are returned as IDischargeRelation so the routing table accepts
 * either outlet type. Each row serializes its inputs and results in a versioned binary form.
 */
using DALSARIO.Utilities.Interface;
using System;
using System.Collections.Generic;
using System.IO;

namespace DALSARIO.PondCAD.Engine.DetPond
{
    public class DischargeRelation_Orifice : IDischargeRelation, IMESSerialize, IMESCopy<DischargeRelation_Orifice>
    {
        public static IList<IDischargeRelation> Generate(double pondInvLevel, double orificeHeight, double orificeWidth, double orificeDepth, int orificeCnt, double Cd, double startingWaterLevel, double waterLevelIncrement, int iteration)
        {
            // Total opening area; 0.5 × 0.2 with 2 openings gives 0.2.
            double orificeSectionalArea = orificeDepth * orificeWidth * orificeCnt;

            List<IDischargeRelation> relations = new List<IDischargeRelation>();
            double curStage = pondInvLevel;

            for (int i = 0; i < iteration; i++)
            {
                // Head is the stage minus the starting water level, rounded to 4 places, and a
                // stage below that level gets head 0 and so zero flow. curStage keeps accumulating
                // unrounded and is rounded only when stored.
                double waterLevel = Math.Round(curStage - startingWaterLevel, 4);

                if (waterLevel < 0)
                {
                    waterLevel = 0;
                }

                DischargeRelation_Orifice item = new DischargeRelation_Orifice()
                {
                    Stage = Math.Round(curStage, 4),
                    H = waterLevel,
                    Cd = Cd,
                    A1 = orificeSectionalArea,
                };

                double f = 0d, q = 0d;

                if (waterLevel >= 0)
                {
                    q = CalcDischarge(orificeSectionalArea, Cd, waterLevel, out f);
                }

                item.F = f;
                item.Q = q;
                item.TotalDischarge = q;

                relations.Add(item);

                curStage += waterLevelIncrement;
            }
            return relations;
        }

        public static IList<IDischargeRelation> Generate(double pondInvLevel, double orificeHeight, double orificeDia, int orificeCnt, double Cd, double startingWaterLevel, double waterLevelIncrement, int iteration)
        {
            // Area is π(d/2)² per opening; d 0.3 with 2 openings gives about 0.1414.
            double orificeSectionalArea = Math.PI * Math.Pow(orificeDia / 2, 2) * orificeCnt;

            List<IDischargeRelation> relations = new List<IDischargeRelation>();
            double curStage = pondInvLevel;

            for (int i = 0; i < iteration; i++)
            {
                double waterLevel = Math.Round(curStage - startingWaterLevel, 4);

                if (waterLevel < 0)
                {
                    waterLevel = 0;
                }

                DischargeRelation_Orifice item = new DischargeRelation_Orifice()
                {
                    Stage = Math.Round(curStage, 4),
                    H = waterLevel,
                    Cd = Cd,
                    A1 = orificeSectionalArea,
                };

                double f = 0d, q = 0d;

                if (waterLevel >= 0)
                {
                    q = CalcDischarge(orificeSectionalArea, Cd, waterLevel, out f);
                }

                item.F = f;
                item.Q = q;
                item.TotalDischarge = q;

                relations.Add(item);

                curStage += waterLevelIncrement;
            }
            return relations;
        }
        /// <summary>
        /// F = Cd·A·√(2g) is returned through fValue, and Q = F·√h. Example with g taken as 9.81:
        /// Cd 0.6 and A 0.1 give F ≈ 0.2658, and h 0.25 gives Q ≈ 0.1329. A negative h yields NaN,
        /// which is why Generate floors the head at 0 first.
        /// </summary>
        public static double CalcDischarge(double orificeSectionalArea, double Cd, double height, out double fValue)
        {
            fValue = Cd * orificeSectionalArea * Math.Sqrt(2 * Globals.g);

            return fValue * Math.Sqrt(height);
        }

        /// <summary>
        /// Uses the head-to-diameter ratio yd. Example: yd 1 gives k = 0.494 − 0.04 = 0.454. At
        /// very small yd the second term dominates and k is negative; yd 0.01 gives about 0.00036 −
        /// 0.004, and Q is then clamped to 0.
        /// </summary>
        public static double CalcDischargeBelowCentroid(double orificeDia, double Cd, double height)
        {
            double yd = height / orificeDia;

            double k = 0.494 * Math.Pow(yd, 1.57) - 0.04 * Math.Pow(yd, 0.5);

            double Q = Cd * k * Math.Pow(Globals.g, 0.5) * Math.Pow(orificeDia, 2.5);

            if (Q < 0)
            {
                Q = 0;
            }
            return Q;
        }

        #region - Public Properties -
        public double Stage { get; set; }
        public double Cd { get; set; }
        public double H { get; set; }
        public double F { get; set; }
        public double A1 { get; set; }
        public double Q { get; set; }
        public double TotalDischarge { get; set; }
        #endregion

        #region - Serializer and Deserializer methods-
        /// <summary>
        /// Version 2 adds Q after A1. Deserialize still reads version 1, in which Q is absent and
        /// keeps its current value.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            int serialver = 2; //Version 2 is current version

            writer.Write(serialver);

            writer.Write(Stage);
            writer.Write(Cd);
            writer.Write(H);
            writer.Write(F);
            writer.Write(A1);
            writer.Write(Q);
            writer.Write(TotalDischarge);
        }

        public void Deserialize(BinaryReader reader)
        {
            //Check Serial Version
            int serialver = reader.ReadInt32();

            switch (serialver)
            {
                case 1://Old Serialize Version
                    Stage = reader.ReadDouble();
                    Cd = reader.ReadDouble();
                    H = reader.ReadDouble();
                    F = reader.ReadDouble();
                    A1 = reader.ReadDouble();
                    TotalDischarge = reader.ReadDouble();
                    break;

                case 2://Current Serialize Version
                    Stage = reader.ReadDouble();
                    Cd = reader.ReadDouble();
                    H = reader.ReadDouble();
                    F = reader.ReadDouble();
                    A1 = reader.ReadDouble();
                    Q = reader.ReadDouble();
                    TotalDischarge = reader.ReadDouble();
                    break;

                // Unknown versions read nothing beyond the version number.
                default:
                    break;
            }
        }

        #endregion


        public void CopyTo(DischargeRelation_Orifice target)
        {
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(DischargeRelation_Orifice source)
        {
            Copy.CopyObject(source, this);
        }
    }
}
