/*
 * Holds the result of a rainfall intensity calculation: the coefficients λ, K, θ, ƞ and CCF copied
 * from a coefficient record, the average rainfall intensity and depth, and an areal reduction
 * factor. The effective intensity and depth are the averages, multiplied by the areal reduction
 * factor only when the flag fixed at construction says so. The object counts as empty while either
 * average is NaN, and code inside the assembly fills the averages in. It writes itself as a
 * versioned binary record and reads versions 1 to 5, where versions 4 and 5 extend the version 3
 * layout.
 */
using DALSARIO.PondCAD.Engine.IDF;
using DALSARIO.Utilities.Interface;
using System.IO;

namespace DALSARIO.PondCAD.Engine.IDF_MSMA2
{
    public class IDFOutput : IIntermediateResult, IMESCopy<IDFOutput>, IIDFOutput, IMESSerialize
    {
        /// <summary>
        /// Starts at 1.0 and keeps that value until a coefficient item, another output or a version
        /// 5 record supplies one.
        /// </summary>
        public double CCF { get; set; } = 1.0;

        /// <summary>
        /// Both averages start as NaN, so IsEmpty is true until they are set; the coefficients and
        /// the areal reduction factor stay at 0.
        /// </summary>
        public IDFOutput(bool includeArealreduction)
        {
            this.AvgRainfallDepth = this.AvgRainfallIntensity = double.NaN;
            this.IncludeArealReductionFactor = includeArealreduction;
        }

        /// <summary>
        /// Copies every stored value from c except the flag, which comes from the argument, so the
        /// same numbers can be read with or without the areal reduction factor.
        /// </summary>
        public IDFOutput(IDFOutput c, bool includeArealreduction)
        {
            this.λ = c.λ;
            this.K = c.K;
            this.θ = c.θ;
            this.ƞ = c.ƞ;
            this.CCF = c.CCF;
            this.ArealReductionFactor = c.ArealReductionFactor;
            this.AvgRainfallDepth = c.AvgRainfallDepth;
            this.AvgRainfallIntensity = c.AvgRainfallIntensity;
            this.IncludeArealReductionFactor = includeArealreduction;
        }

        public void CopyFrom(IDFCoefficient idfCoefficient)
        {
            this.CopyFrom(idfCoefficient.Coefficients);
        }

        /// <summary>
        /// Copies only the five coefficients; the averages, the areal reduction factor and the flag
        /// keep their current values.
        /// </summary>
        public void CopyFrom(FCDetail.CoefficientItem coefficientItem)
        {
            this.λ = coefficientItem.λ;
            this.K = coefficientItem.K;
            this.θ = coefficientItem.θ;
            this.ƞ = coefficientItem.ƞ;
            this.CCF = coefficientItem.CCF;
        }

        public bool IncludeArealReductionFactor { get; private set; }

        /// <summary>
        /// True when either average is NaN, for example after the first constructor or after a
        /// record that holds a NaN average is read.
        /// </summary>
        public bool IsEmpty => double.IsNaN(this.AvgRainfallDepth) || double.IsNaN(this.AvgRainfallIntensity);
        public double ArealReductionFactor { get; set; }
        public double λ { get; set; }
        public double K { get; set; }
        public double θ { get; set; }
        public double ƞ { get; set; }
        public double AvgRainfallIntensity { get; internal set; }
        public double AvgRainfallDepth { get; internal set; }

        /// <summary>
        /// Example: an average intensity of 100 with a factor of 0.9 gives 90. ArealRainfallDepth
        /// scales the depth the same way.
        /// </summary>
        private double ArealRainfallIntensity => this.AvgRainfallIntensity * this.ArealReductionFactor;
        public double ArealRainfallDepth => this.AvgRainfallDepth * this.ArealReductionFactor;

        /// <summary>
        /// Returns the plain average when the flag is false and the reduced value when it is true,
        /// so the factor has an effect only when the flag is set.
        /// </summary>
        public double EffectiveRainfallIntensity
        {
            get
            {
                if (this.IncludeArealReductionFactor == false) return this.AvgRainfallIntensity;
                return this.ArealRainfallIntensity;
            }
        }

        public double EffectiveRainfallDepth
        {
            get
            {
                if (this.IncludeArealReductionFactor == false) return this.AvgRainfallDepth;
                return this.ArealRainfallDepth;
            }
        }

        /// <summary>
        /// Write order must match DeserializeVer5 field for field. Adding a field needs a new
        /// version number and a matching reader case.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            // The version 5 layout is the version number, seven doubles, the flag, then CCF.
            const int VERSION = 05;
            writer.Write(VERSION);
            writer.Write(this.ArealReductionFactor);
            writer.Write(this.λ);
            writer.Write(this.K);
            writer.Write(this.θ);
            writer.Write(this.ƞ);
            writer.Write(this.AvgRainfallIntensity);
            writer.Write(this.AvgRainfallDepth);
            writer.Write(this.IncludeArealReductionFactor);
            writer.Write(this.CCF);
        }

        /// <summary>
        /// Version 5 is the version 4 layout followed by CCF. Older versions have no CCF, so it
        /// keeps the value it had before loading.
        /// </summary>
        private void DeserializeVer5(BinaryReader reader)
        {
            this.DeserializeVer4(reader);
            this.CCF = reader.ReadDouble();
        }

        private void DeserializeVer4(BinaryReader reader)
        {
            // Version 4 is the version 3 layout followed by the flag. Versions 1 to 3 leave the
            // flag at the value the constructor gave it.
            this.DeserializeVer3(reader);
            this.IncludeArealReductionFactor = reader.ReadBoolean();
        }

        private void DeserializeVer3(BinaryReader reader)
        {
            // This read order matches the first seven values that Serialize writes after the
            // version number.
            this.ArealReductionFactor = reader.ReadDouble();
            this.λ = reader.ReadDouble();
            this.K = reader.ReadDouble();
            this.θ = reader.ReadDouble();
            this.ƞ = reader.ReadDouble();
            this.AvgRainfallIntensity = reader.ReadDouble();
            this.AvgRainfallDepth = reader.ReadDouble();
        }

        public void Deserialize(BinaryReader reader)
        {
            // A version number with no case reads nothing more, and every field keeps its current
            // value.
            int VERSION = reader.ReadInt32();
            switch (VERSION)
            {
                case 1:
                    {
                        // A version 1 record holds fifteen doubles and one flag. Only the factor,
                        // the four coefficients and the last two doubles, the averages, are kept;
                        // the others are read just to move the stream forward.
                        var ignoredDeprecatedField_wind = reader.ReadDouble();
                        this.ArealReductionFactor = reader.ReadDouble();
                        this.λ = reader.ReadDouble();
                        this.K = reader.ReadDouble();
                        this.θ = reader.ReadDouble();
                        this.ƞ = reader.ReadDouble();
                        //After intensity no longer store in lowest form with ARF applied.
                        var ignoredIncludeArealReductionFactor2 = reader.ReadBoolean();
                        var ignoredDeprecatedField_windIntensity = reader.ReadDouble();
                        var ignoredDeprecatedField_windDepth = reader.ReadDouble();
                        var ignoredArealRainfallIntensity = reader.ReadDouble();
                        var ignoredArealRainfallDepth = reader.ReadDouble();
                        var ignoredEffectiveRainfallIntensity = reader.ReadDouble();
                        var ignoredEffectiveRainfallDepth = reader.ReadDouble();
                        var ignoredDeprecatedField_extra = reader.ReadDouble();
                        this.AvgRainfallIntensity = reader.ReadDouble();
                        this.AvgRainfallDepth = reader.ReadDouble();
                    } break;
                case 2:
                    {
                        // A version 2 record leaves out six of the skipped version 1 doubles, so
                        // it holds nine doubles and one flag, with the same seven values kept. The
                        // stored flag is read but not used.
                        var ignoredDeprecatedField_wind = reader.ReadDouble();
                        this.ArealReductionFactor = reader.ReadDouble();
                        this.λ = reader.ReadDouble();
                        this.K = reader.ReadDouble();
                        this.θ = reader.ReadDouble();
                        this.ƞ = reader.ReadDouble();
                        //After intensity no longer store in lowest form with ARF applied.
                        var ignoredIncludeArealReductionFactor2 = reader.ReadBoolean();
                        var ignoredDeprecatedField_windIntensity = reader.ReadDouble();
                        this.AvgRainfallIntensity = reader.ReadDouble();
                        this.AvgRainfallDepth = reader.ReadDouble();
                    } break;
                case 3:
                    {
                        this.DeserializeVer3(reader);
                    } break;
                case 04:
                    {
                        this.DeserializeVer4(reader);
                    } break;
                case 05:
                    {
                        this.DeserializeVer5(reader);
                    } break;
            }
        }

        /// <summary>
        /// Both copy directions pass the work to the shared Copy.CopyObject helper, with this
        /// object as the target or the source.
        /// </summary>
        public void CopyTo(IDFOutput target)
        {
            Utilities.Interface.Copy.CopyObject(this, target);
        }

        public void CopyFrom(IDFOutput source)
        {
            Utilities.Interface.Copy.CopyObject(source, this);
        }
    }
}
