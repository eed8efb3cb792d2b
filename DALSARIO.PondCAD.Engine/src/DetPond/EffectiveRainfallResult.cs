/*
 * Holds a rainfall depth and two losses and derives effective rainfall as rainfall minus both
 * losses. EffectiveRainfallInMeter passes that result through UnitConverter.FromMMToM. Only the
 * three inputs are serialized; both derived values are recomputed on read.
 */
using DALSARIO.PondCAD.Engine.Converter;
using DALSARIO.Utilities.Interface;
using System.IO;

namespace DALSARIO.PondCAD.Engine.DetPond
{
    public class EffectiveRainfallResult : IMESSerialize, IMESCopy<EffectiveRainfallResult>
    {
        #region - Properties -
        public double Rainfall { get; set; }
        public double InitialLoss { get; set; }
        public double ProportionalLoss { get; set; }
        /// <summary>
        /// Not clamped, so losses larger than the rainfall give a negative value. Example: 50 − 10
        /// − 12 = 28.
        /// </summary>
        public double EffectiveRainfall { get { return Rainfall - InitialLoss - ProportionalLoss; } }
        public double EffectiveRainfallInMeter { get { return UnitConverter.FromMMToM(EffectiveRainfall); } }
        #endregion

        #region - Serializer and Deserializer methods-

        public void Serialize(BinaryWriter writer)
        {
            int serialver = 1;

            writer.Write(serialver);

            writer.Write(Rainfall);
            writer.Write(InitialLoss);
            writer.Write(ProportionalLoss);
        }

        public void Deserialize(BinaryReader reader)
        {
            //Check Serial Version
            int serialver = reader.ReadInt32();

            // Any version other than 1 leaves all three values unchanged.
            if (serialver == 1)
            {
                Rainfall = reader.ReadDouble();
                InitialLoss = reader.ReadDouble();
                ProportionalLoss = reader.ReadDouble();
            }
        }
        #endregion


        public void CopyTo(EffectiveRainfallResult target)
        {
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(EffectiveRainfallResult source)
        {
            Copy.CopyObject(source, this);
        }
    }
}
