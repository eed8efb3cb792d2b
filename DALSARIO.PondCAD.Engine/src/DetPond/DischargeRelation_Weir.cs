/*
 * Builds stage-discharge rows for a weir outlet. Generate steps the stage up from the pond invert
 * a fixed number of times. For stages at or above the crest (invert plus height), it takes the
 * head and a coefficient from BCWInterpolator and computes Q = B·H^1.5·Cscw. Rows serialize their
 * fields in a versioned binary form, and two older layouts can still be read.
 */
using DALSARIO.Utilities.Interface;
using System;
using System.Collections.Generic;

using System.IO;

namespace DALSARIO.PondCAD.Engine.DetPond
{
    public class DischargeRelation_Weir : IDischargeRelation, IMESSerialize, IMESCopy<DischargeRelation_Weir>
    {
        public static IList<IDischargeRelation> Generate(double pondInvLevel, double weirWidth, double height, double startingWaterLevel, double waterLevelIncrement, int iteration)
        {
            List<IDischargeRelation> relations = new List<IDischargeRelation>();

            double curStage, weirInvlevel;

            curStage = pondInvLevel;
            weirInvlevel = pondInvLevel + height;

            double H = 0;
            double Cscw = 0;

            for (int i = 0; i < iteration; i++)
            {
                // Below the crest the row is still added, with zero head, coefficient and flow.
                if (curStage < weirInvlevel)
                {
                    H = 0;
                    Cscw = 0;
                }
                else
                {
                    // Example: crest 10.5 and stage 10.75 give H 0.25 and H^1.5 0.125. With width
                    // 2 and a coefficient of 1.7 from the interpolator, Q = 2 × 0.125 × 1.7 =
                    // 0.425.
                    H = Math.Round(curStage - weirInvlevel, 3);
                    Cscw = BCWInterpolator.GetValue(weirWidth, H);
                }

                DischargeRelation_Weir item = new DischargeRelation_Weir()
                {
                    Stage = curStage,
                    H = H,
                    B = weirWidth,
                    Cscw = Cscw
                };

                item.Q = weirWidth * Math.Pow(H, 1.5) * Cscw;
                item.TotalDischarge = item.Q;
                relations.Add(item);
                curStage += waterLevelIncrement;
                // Rounding to 4 places after each step stops repeated addition of the increment
                // from drifting the stage values.
                curStage = Math.Round(curStage, 4);
            }
            return relations;
        }

        #region - Public Properties -
        public double Stage { get; set; }
        public double B { get; set; }
        public double H { get; set; }
        /// <summary>
        /// Recomputed from H on every read and never serialized.
        /// </summary>
        public double Hp { get { return Math.Pow(H, 1.5d); } }
        public double Cscw { get; set; }
        public double Q { get; set; }
        public double TotalDischarge { get; set; }

        #endregion


        public void CopyTo(DischargeRelation_Weir target)
        {
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(DischargeRelation_Weir source)
        {
            Copy.CopyObject(source, this);
        }

        #region - Serializer and Deserializer methods-
        public void Serialize(BinaryWriter writer)
        {
            int serialver = 3;

            writer.Write(serialver);

            writer.Write(Stage);
            writer.Write(B);
            writer.Write(H);
            writer.Write(Cscw);
            writer.Write(Q);
            writer.Write(TotalDischarge);

        }

        public void Deserialize(BinaryReader reader)
        {
            //Check Serial Version
            int serialver = reader.ReadInt32();

            // Versions 1 and 2 contain extra doubles that are read into locals and dropped to keep
            // the stream aligned. Neither holds Q, so Q keeps its current value.
            switch (serialver)
            {
                case 1://Old Serialize Version
                    Stage = reader.ReadDouble();
                    B = reader.ReadDouble();
                    H = reader.ReadDouble();

                    double a = reader.ReadDouble();

                    Cscw = reader.ReadDouble();
                    TotalDischarge = reader.ReadDouble();
                    break;

                case 2://Old Serialize Version
                    Stage = reader.ReadDouble();
                    B = reader.ReadDouble();
                    H = reader.ReadDouble();
                    double d = reader.ReadDouble();
                    Cscw = reader.ReadDouble();

                    TotalDischarge = reader.ReadDouble();

                    double e = reader.ReadDouble();
                    break;

                case 3://Current Serialize Version
                    Stage = reader.ReadDouble();
                    B = reader.ReadDouble();
                    H = reader.ReadDouble();
                    Cscw = reader.ReadDouble();
                    Q = reader.ReadDouble();
                    TotalDischarge = reader.ReadDouble();
                    break;

                default:
                    break;
            }
        }
        #endregion
    }
}
