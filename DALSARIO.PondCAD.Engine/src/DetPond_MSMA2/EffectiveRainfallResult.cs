/*
 * Holds a rainfall depth with its initial and proportional losses and derives the effective
 * rainfall as rainfall minus both losses, also in metres through UnitConverter.FromMMToM.
 * Serialize writes a version 1 int followed by the three stored values; the derived values are not
 * stored.
 */
using System;
using System.IO;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.PondCAD.Engine.DetPond_MSMA2
{
    public class EffectiveRainfallResult : IMESSerialize, IMESCopy<EffectiveRainfallResult>
    {
        #region Properties

        public double Rainfall { get; set; }

        public double InitialLoss { get; set; }
        public double ProportionalLoss { get; set; }

        /// <summary>
        /// mm
        /// </summary>
        public double EffectiveRainfall
        {
            get
            {
                // No lower limit is applied: rainfall 50 with losses 10 and 15 gives 25, and
                // losses above the rainfall give a negative result.
                return Rainfall - InitialLoss - ProportionalLoss;
            }
        }

        public double EffectiveRainfallInMeter
        {
            get
            {
                return Converter.UnitConverter.FromMMToM(EffectiveRainfall);
            }
        }

        #endregion

        #region Methods

        #region Serialization & Copy Operations

        public void Serialize(BinaryWriter writer)
        {
            int version = 1;
            writer.Write(version);

            writer.Write(Rainfall);
            writer.Write(InitialLoss);
            writer.Write(ProportionalLoss);
        }

        public void Deserialize(System.IO.BinaryReader reader)
        {
            int version = reader.ReadInt32();
            // Any other version reads only the version int and leaves the properties unchanged.
            if (version == 1)
            {
                Rainfall = reader.ReadDouble();
                InitialLoss = reader.ReadDouble();
                ProportionalLoss = reader.ReadDouble();
                
            }
        }

        #region Copy Operations

        public void CopyTo(EffectiveRainfallResult target)
        {
            Copy.CopyObject<EffectiveRainfallResult>(this, target);
        }

        public void CopyFrom(EffectiveRainfallResult source)
        {
            Copy.CopyObject<EffectiveRainfallResult>(source, this);
        }

        #endregion
        #endregion
        #endregion
    }
}
