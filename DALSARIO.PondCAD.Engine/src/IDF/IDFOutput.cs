/*
 * Carries one rainfall calculation result: the IDF coefficients, the adjustment and areal
 * reduction factors, the 30- and 60-minute intermediates, and the average intensity and depth.
 * IDFCalculator fills it, the Effective properties pick the plain or area-reduced value according
 * to IncludeArealReductionFactor, and the values persist through a versioned binary layout.
 */
using System.IO;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.PondCAD.Engine.IDF {
    public class IDFOutput : IIntermediateResult, IMESCopy<IDFOutput>,IIDFOutput, IMESSerialize {
        /// <summary>
        /// Average depth and intensity start as NaN, so IsEmpty reports true until a calculation
        /// fills them; the other doubles start at 0.
        /// </summary>
        public IDFOutput(bool includeArealReductionFactor) {
            AvgRainfallDepth = AvgRainfallIntensity = double.NaN;
            IncludeArealReductionFactor = includeArealReductionFactor;
        }

        /// <summary>
        /// Copies every stored value from c except IncludeArealReductionFactor, which comes from
        /// the argument, so a copy can switch between plain and factored effective values.
        /// </summary>
        public IDFOutput(IDFOutput c, bool includeArealReductionFactor) {
            A = c.A;
            B = c.B;
            C = c.C;
            D = c.D;
            Fd = c.Fd;
            ArealReductionFactor = c.ArealReductionFactor;
            AvgRainfallDepth = c.AvgRainfallDepth;
            AvgRainfallIntensity = c.AvgRainfallIntensity;

            IsDurationLessThan30 = c.IsDurationLessThan30;
            LnAvgRainfallIntensity = c.LnAvgRainfallIntensity;
            P30LnRainfallIntensity = c.P30LnRainfallIntensity;
            P30RainfallDepth = c.P30RainfallDepth;
            P30RainfallIntensity = c.P30RainfallIntensity;
            P60LnRainfallIntensity = c.P60LnRainfallIntensity;
            P60RainfallDepth = c.P60RainfallDepth;
            P60RainfallIntensity = c.P60RainfallIntensity;
            IncludeArealReductionFactor = includeArealReductionFactor;
        }

        public bool IncludeArealReductionFactor { get; private set; }

        /// <summary>
        /// With the flag set, returns the average times ArealReductionFactor: an average of 120 and
        /// a factor of 0.9 give 108.
        /// </summary>
        public double EffectiveRainfallIntensity {
            get {
                if (!IncludeArealReductionFactor) return AvgRainfallIntensity;
                else return FactoredRainfallIntensity;
            }
        }

        public double EffectiveRainfallDepth {
            get {
                if (!IncludeArealReductionFactor)
                    return AvgRainfallDepth;
                else
                    return FactoredRainfallDepth;
            }
        }

        /// <summary>
        /// True when either average value is NaN, for example on a new instance or after a run
        /// whose coefficients were NaN.
        /// </summary>
        public bool IsEmpty {
            get {
                return (double.IsNaN(AvgRainfallDepth) || double.IsNaN(AvgRainfallIntensity)) ? true : false;
            }
        }

        #region Properties
        public double Fd { get; set; }

        public double ArealReductionFactor { get; set; }

        public double A { get; set; }

        public double B { get; set; }

        public double C { get; set; }

        public double D { get; set; }

        /// <summary>
        /// These are set only within the assembly, by IDFCalculator and deserialization, while the
        /// coefficients and factors can be set by any caller.
        /// </summary>
        public bool IsDurationLessThan30 { get; internal set; }

        public double P30LnRainfallIntensity { get; internal set; }

        public double P30RainfallIntensity { get; internal set; }

        public double P30RainfallDepth { get; internal set; }

        public double P60LnRainfallIntensity { get; internal set; }

        public double P60RainfallIntensity { get; internal set; }

        public double P60RainfallDepth { get; internal set; }

        public double LnAvgRainfallIntensity { get; internal set; }

        public double AvgRainfallIntensity { get; internal set; }

        public double AvgRainfallDepth { get; internal set; }

        public double FactoredRainfallIntensity {
            get {
                return AvgRainfallIntensity * ArealReductionFactor;
            }
        }

        public double FactoredRainfallDepth {
            get {
                return AvgRainfallDepth * ArealReductionFactor;
            }
        }
        #endregion
        #region Serilaization
        /// <summary>
        /// Writes version 2: an Int32 version, then the sixteen values in the same order
        /// DeserializeVer1 reads them, then the flag. A new field needs a new version number and
        /// reader so that older data still loads.
        /// </summary>
        public void Serialize(BinaryWriter writer) {
            int version = 2;
            writer.Write(version);

            writer.Write(Fd);
            writer.Write(ArealReductionFactor);
            writer.Write(A);
            writer.Write(B);
            writer.Write(C);
            writer.Write(D);
            writer.Write(IsDurationLessThan30);
            writer.Write(P30LnRainfallIntensity);
            writer.Write(P30RainfallIntensity);
            writer.Write(P30RainfallDepth);
            writer.Write(P60LnRainfallIntensity);
            writer.Write(P60RainfallIntensity);
            writer.Write(P60RainfallDepth);
            writer.Write(LnAvgRainfallIntensity);
            writer.Write(AvgRainfallIntensity);
            writer.Write(AvgRainfallDepth);
            writer.Write(IncludeArealReductionFactor);
        }

        /// <summary>
        /// Version 1 data lacks the flag, so IncludeArealReductionFactor keeps the value from
        /// construction. Any version other than 1 or 2 reads nothing further and leaves every
        /// property unchanged.
        /// </summary>
        public void Deserialize(BinaryReader reader) {
            int version = reader.ReadInt32();
           
                switch (version) {
                    case 1:
                        DeserializeVer1(reader);
                        break;
                    case 2:
                        DeserializeVer2(reader);
                        break;
                }
            

        }

        /// <summary>
        /// Version 2 is version 1 with the flag appended, so the shared reader runs first.
        /// </summary>
        private void DeserializeVer2(BinaryReader reader) {
            DeserializeVer1(reader);
            IncludeArealReductionFactor = reader.ReadBoolean();
        }

        private void DeserializeVer1(BinaryReader reader) {
            Fd = reader.ReadDouble();
            ArealReductionFactor = reader.ReadDouble();
            A = reader.ReadDouble();
            B = reader.ReadDouble();
            C = reader.ReadDouble();
            D = reader.ReadDouble();
            IsDurationLessThan30 = reader.ReadBoolean();
            P30LnRainfallIntensity = reader.ReadDouble();
            P30RainfallIntensity = reader.ReadDouble();
            P30RainfallDepth = reader.ReadDouble();
            P60LnRainfallIntensity = reader.ReadDouble();
            P60RainfallIntensity = reader.ReadDouble();
            P60RainfallDepth = reader.ReadDouble();
            LnAvgRainfallIntensity = reader.ReadDouble();
            AvgRainfallIntensity = reader.ReadDouble();
            AvgRainfallDepth = reader.ReadDouble();
        }
        #endregion

        /// <summary>
        /// Both delegate to Copy.CopyObject, with the roles of source and target swapped.
        /// </summary>
        public void CopyTo(IDFOutput target) {
            Copy.CopyObject(this, target);
        }
        public void CopyFrom(IDFOutput source) {
            Copy.CopyObject(source, this);
        }

    }
}
