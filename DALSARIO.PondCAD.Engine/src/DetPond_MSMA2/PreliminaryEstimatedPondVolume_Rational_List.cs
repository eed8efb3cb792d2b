/*
 * Estimates a preliminary detention pond volume by the rational method for a series of storm
 * durations, each a multiple of a unit duration, and picks the duration that needs the largest
 * volume. Each PrelimEstPondVolRational computes a peak flow from its areas, runoff coefficients
 * and rainfall intensity. It scales that flow by a post-development factor and subtracts an
 * allowable pre-development flow, both fixed at construction. The list class keys these entries by
 * a double in a sorted dictionary, and calculateIntensity must run before the volumes are read,
 * because it fills in each entry's RainfallIntensity from an IDF calculation for that entry's
 * duration. Both classes support binary serialization and copying.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DALSARIO.PondCAD.Engine.IDF_MSMA2;
using DALSARIO.Utilities.Interface;
using DALSARIO.Utilities.Extension;
using DALSARIO.Parameters.PondCAD;

namespace DALSARIO.PondCAD.Engine.DetPond_MSMA2
{
    public class PrelimEstPondVolRational : IMESSerialize, IMESCopy<PrelimEstPondVolRational>
    {
        /// <summary>
        /// Allowable pre-development flow subtracted in the volume formula. Like the next field, it
        /// is set only by the constructor and never serialized, so a deserialized instance uses
        /// whatever the constructor received.
        /// </summary>
        private readonly double _qPreMajorFlow;
        private readonly double _postDevCsModification;

        public PrelimEstPondVolRational(double qPreMajorFlow, double postDevCs)
        {
            _qPreMajorFlow = qPreMajorFlow;
            _postDevCsModification = postDevCs;
        }

        /// <summary>
        /// Two-decimal label of the multiple; for example, 1.5 gives "1.50".
        /// </summary>
        public string Name => TcMultiple.ToString("0.00");

        public double unitDuration { get; set; }
        public double TcMultiple { get; set; }

        public int ARI { get; set; }

        /// <summary>
        /// in min
        /// </summary>
        public double duration => TcMultiple * unitDuration;

        /// <summary>
        /// in mm/hr
        /// </summary>
        public double RainfallIntensity { get; set; }

        public double ImperviousCpost { get; set; }

        /// <summary>
        /// in Ha
        /// </summary>
        public double ImperviousArea { get; set; }

        public double PerviousCpost { get; set; }

        /// <summary>
        /// in Ha
        /// </summary>
        public double PerviousArea { get; set; }

        public double EffectivePeakFlow => _postDevCsModification * UnmodifiedPeakFlow;

        /// <summary>
        /// Rational formula with areas in hectares and intensity in mm/hr, where the divisor 360
        /// gives m³/s. For example, 2 ha at C 0.5 plus 1 ha at C 0.9 with 100 mm/hr gives (1.0 +
        /// 0.9) × 100 / 360 ≈ 0.528.
        /// </summary>
        public double UnmodifiedPeakFlow => (PerviousArea * PerviousCpost + ImperviousArea * ImperviousCpost) * RainfallIntensity / 360;

        private double ComputePrelimEstPondVol()
        {

            // Exact double comparison, so only a multiple of exactly 1 takes the first branch.
            if (TcMultiple == 1)
            {
                // For one Tc, the volume is half of (duration + unitDuration) times the excess of
                // peak flow over allowable flow. With unitDuration 20 min, peak 0.5 and allowable
                // 0.2, this gives 0.5 × 40 × 0.3 = 6, which becomes 360 after the ×60.
                var tc1 = 0.5 * (duration + unitDuration) * (EffectivePeakFlow - _qPreMajorFlow);
                return tc1 * 60;// convert to seconds
            }
            else
            {
                // For longer storms, inflow is duration × peak and outflow is a triangle over
                // duration + unitDuration. With TcMultiple 2, unitDuration 20, peak 0.4 and
                // allowable 0.2, this gives 40 × 0.4 − 0.5 × 60 × 0.2 = 10, or 600 after the ×60;
                // the result goes negative when the outflow term exceeds the inflow term.
                var tc2 = duration * EffectivePeakFlow - 0.5 * (duration + unitDuration) * _qPreMajorFlow;
                return tc2 * 60;// convert to seconds
            }
        }

        /// <summary>
        /// Recomputed on every read, so it always reflects the current RainfallIntensity, areas and
        /// coefficients.
        /// </summary>
        public double PrelimEstPondVolume => ComputePrelimEstPondVol();

        public void Serialize(BinaryWriter writer)
        {
            // Only the eight settable inputs are written; the two constructor values are not part
            // of the stream.
            int version = 4;
            writer.Write(version);
            writer.Write(TcMultiple);
            writer.Write(ARI);
            writer.Write(unitDuration);
            writer.Write(RainfallIntensity);
            writer.Write(ImperviousCpost);
            writer.Write(ImperviousArea);
            writer.Write(PerviousCpost);
            writer.Write(PerviousArea);
        }

        void DeserializeVer4(BinaryReader reader)
        {
            TcMultiple = reader.ReadDouble();
            ARI = reader.ReadInt32();
            unitDuration = reader.ReadDouble();
            RainfallIntensity = reader.ReadDouble();
            ImperviousCpost = reader.ReadDouble();
            ImperviousArea = reader.ReadDouble();
            PerviousCpost = reader.ReadDouble();
            PerviousArea = reader.ReadDouble();
        }

        public void Deserialize(BinaryReader reader)
        {
            var version = reader.ReadInt32();

            // Versions 1 to 3 carry extra doubles that are read only to keep the stream position
            // correct. Their values are discarded, so the readonly constructor fields stay
            // unchanged, and an unknown version throws.
            switch (version)
            {
                case 1:
                    {
                        TcMultiple = reader.ReadDouble();
                        ARI = reader.ReadInt32();
                        unitDuration = reader.ReadDouble();
                        RainfallIntensity = reader.ReadDouble();
                        ImperviousCpost = reader.ReadDouble();
                        ImperviousArea = reader.ReadDouble();
                        PerviousCpost = reader.ReadDouble();
                        PerviousArea = reader.ReadDouble();
                        var _postDevCsModification = reader.ReadDouble();
                        break;
                    }
                case 2:
                    {
                        TcMultiple = reader.ReadDouble();
                        ARI = reader.ReadInt32();
                        unitDuration = reader.ReadDouble();
                        RainfallIntensity = reader.ReadDouble();
                        ImperviousCpost = reader.ReadDouble();
                        ImperviousArea = reader.ReadDouble();
                        PerviousCpost = reader.ReadDouble();
                        PerviousArea = reader.ReadDouble();
                        reader.ReadDouble();

                        var qPreMajorFlow = reader.ReadDouble();
                        reader.ReadDouble();
                        break;
                    }
                case 3:
                    {
                        TcMultiple = reader.ReadDouble();
                        ARI = reader.ReadInt32();
                        unitDuration = reader.ReadDouble();
                        RainfallIntensity = reader.ReadDouble();
                        ImperviousCpost = reader.ReadDouble();
                        ImperviousArea = reader.ReadDouble();
                        PerviousCpost = reader.ReadDouble();
                        PerviousArea = reader.ReadDouble();
                        reader.ReadDouble();

                        var qPreMajorFlow = reader.ReadDouble();
                        reader.ReadDouble();
                        reader.ReadDouble();

                        break;
                    }
                case 4:
                    {
                        DeserializeVer4(reader);
                        break;
                    }
                default:
                    throw new Exception();
            }
        }

        public void CopyTo(PrelimEstPondVolRational target)
        {
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(PrelimEstPondVolRational source)
        {
            Copy.CopyObject(source, this);
        }
    }

    public class PreliminaryEstimatedPondVolume_Rational_List : IMESSerialize,
        IMESCopy<PreliminaryEstimatedPondVolume_Rational_List>
    {
        readonly ParaIDF _paraIDF;

        public ARIValues Ari { get; set; }

        public int Location { get; set; }

        public double TotalCatchmentArea { get; set; }

        /// <summary>
        /// Converts hectares to square kilometres for the IDF calculator; for example, 250 ha gives
        /// 2.5 km².
        /// </summary>
        public double CatchmentAreaKm2 => TotalCatchmentArea * 0.01;

        private IDFCoefficient coefficients { get; }

        public PreliminaryEstimatedPondVolume_Rational_List(
            SortedDictionary<double, PrelimEstPondVolRational> list, int locationIndex, ARIValues ARI,
             double catchmentArea, IDFCoefficient Coefficient, ParaIDF paraIDF)
        {
            _paraIDF = paraIDF;
            List = list;
            Location = locationIndex;
            Ari = ARI;
            TotalCatchmentArea = catchmentArea;
            coefficients = Coefficient;
        }

        public PrelimEstPondVolRational CriticalSection
        {
            get
            {
                // An empty list yields null, so callers must check the result before using it.
                if (List.Count == 0)
                    return null;
                // Returns the entry with the largest PrelimEstPondVolume, computed from the
                // intensities currently stored in each entry.
                return List.MaxBy(tt => tt.Value.PrelimEstPondVolume).Value;
            }
        }

        public SortedDictionary<double, PrelimEstPondVolRational> List { get; private set; }

        /// <summary>
        /// Keys come out in ascending order because the dictionary is sorted.
        /// </summary>
        public double[] RationalDurationValues => List.Keys.ToArray();

        public int Count => List.Count();

        public void calculateIntensity()
        {
            foreach (var p in List)
            {
                // A new calculator is built for each entry because storm duration differs per
                // entry; the areal-reduction and CCF switches come from the ParaIDF given to the
                // constructor.
                var idf = new IDFCalculator(_paraIDF.IncludeArealReductor, _paraIDF.IncludeCCF)
                {
                    StormDurationMinutes = p.Value.duration,
                    ARI = Ari,
                    Location = Location,
                    CatchmentArea = CatchmentAreaKm2
                };
                var calcResult = idf.PrecalcFactors();
                // Order matters here: the stored coefficients are applied after PrecalcFactors and
                // before RainfallIntensity, which then works from the combined result.
                calcResult.CopyFrom(coefficients);
                idf.RainfallIntensity(calcResult, true);
                // Writes into the shared entry objects, so PrelimEstPondVolume and CriticalSection
                // change once this loop has run.
                p.Value.RainfallIntensity = idf.Output.EffectiveRainfallIntensity;
            }
        }

        #region IMESSerialize Members

        /// <summary>
        /// No version number is written, so the field order here must match DeserializeVer100.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            writer.Write((int)Ari);
            writer.Write(Location);
            writer.Write(TotalCatchmentArea);
            IMESSerializeHelper.Write(writer, coefficients);

            PondSerializerHelper.Write(writer, List);
        }

        private void DeserializeVer100(BinaryReader reader)
        {

            Ari = (ARIValues)reader.ReadInt32();
            Location = reader.ReadInt32();
            TotalCatchmentArea = reader.ReadDouble();
            // Reads into the coefficients object supplied to the constructor, so that instance
            // must exist. _paraIDF is not in the stream and keeps its constructor value.
            coefficients.Deserialize(reader);

            // The dictionary read back is wrapped in a new SortedDictionary that replaces List
            // rather than merging into it.
            List = new SortedDictionary<double, PrelimEstPondVolRational>(PondSerializerHelper.ReadDict<PrelimEstPondVolRational>(reader));
        }

        public void Deserialize(BinaryReader reader)
        {
            DeserializeVer100(reader);
        }
        #endregion

        #region IMESCopy Members

        public void CopyTo(PreliminaryEstimatedPondVolume_Rational_List target)
        {
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(PreliminaryEstimatedPondVolume_Rational_List source)
        {
            Copy.CopyObject(source, this);
        }

        #endregion
    }
}
