/*
 * Stores observable horizontal-alignment settings: how runoff is split between tangent and curve,
 * how spiral runoff and runout are calculated, and which minimum-radius standard applies. The
 * tangent share is kept as a percentage and exposed as two complementary fractions. Serialization
 * writes all four fields, and reading an older version stops early.
 */
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.Road.Data.Parameters.Design;
using System;

namespace DALSARIO.Road.Data.Entities.Horizontal
{
    public class HorizontalAlignmentParams : ObservableObject, IMESSerializable
    {
        #region Public Enumers

        public enum RadiusStandards
        {
            JKR,
            None,
        }

        #endregion Public Enumers

        public HorizontalAlignmentParams()
        {
            // A value of 66.67 percent on the tangent gives a RunoffOnTangentFraction of about
            // 0.667 and a RunoffOnCurveFraction of about 0.333.
            RunoffOnTangent = 66.66666666666666;
            SpiralRunoffCalculation = SpiralRunoffCalculation.Fixed;
            MinRadiusStandards = RadiusStandards.JKR;
            RunOutCalculation = RunOutCalculationMethod.AutoCalculate;
        }

        /// <summary>
        ///     Percent runoff on tangent <c>0-100%</c>
        /// </summary>
        public double RunoffOnTangent
        {
            // The value is clamped on read, not on write: a stored 150 reads back as 100 and a
            // stored -5 reads back as 0.
            get => DALSARIO.Geometry.XMath.Clamp(Get<double>(), 0.0, 100.0);
            set => Set(value);
        }

        public double RunoffOnTangentFraction => RunoffOnTangent / 100;

        public double RunoffOnCurveFraction => 1 - RunoffOnTangentFraction;

        public RunOutCalculationMethod RunOutCalculation
        {
            get => Get<RunOutCalculationMethod>();
            set => Set(value);
        }

        public SpiralRunoffCalculation SpiralRunoffCalculation
        {
            get => Get<SpiralRunoffCalculation>();
            set => Set(value);
        }

        public RadiusStandards MinRadiusStandards
        {
            get => Get<RadiusStandards>();
            set => Set(value);
        }

        #region Serialization

        uint IMESSerializable.Version => 4;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(RunoffOnTangent);
            writer.Write(SpiralRunoffCalculation);
            writer.Write(MinRadiusStandards);
            writer.Write(RunOutCalculation);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            try
            {
                RunoffOnTangent = reader.ReadDouble();
                SpiralRunoffCalculation = reader.ReadEnum<SpiralRunoffCalculation>();

                // Fields missing from older versions keep their constructor defaults. Version 1
                // stops here, and versions 2 and 3 stop before RunOutCalculation.
                if (version == 1)
                {
                    return;
                }

                MinRadiusStandards = reader.ReadEnum<RadiusStandards>();

                if (version <= 3)
                {
                    return;
                }

                RunOutCalculation = reader.ReadEnum<RunOutCalculationMethod>();
            }
            finally
            {
                // This block runs even after an early return or a read failure. For versions 1 and
                // 2, a value between 0 and 1 is taken as a fraction and scaled to a percentage, so
                // 0.6 becomes 60; larger values are left as they are.
                if (version <= 2 && RunoffOnTangent is >= 0 and <= 1)
                {
                    RunoffOnTangent *= 100;
                }
            }
        }

        #endregion Serialization
    }
}
