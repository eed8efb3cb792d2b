/*
 * Computes design rainfall intensity and depth for one storm from polynomial IDF coefficients, a
 * duration and a catchment area, and keeps every intermediate in an IDFOutput. The caller sets
 * StormDurationMinutes, ARI, TwoP24h, CatchmentArea and Location, then calls PrecalcFactors,
 * RainfallIntensity or Analyze. PrecalcFactors picks the coefficients and fills Fd and the areal
 * reduction factor; RainfallIntensity then applies either the plain polynomial or the
 * short-duration adjustment. The output field is shared state: Analyze reuses it when present, so
 * inputs changed later have no effect until Reset, ResetOutput or PrecalcFactors replaces it.
 */
using System;
using System.Collections.Generic;

namespace DALSARIO.PondCAD.Engine.IDF {
    public class IDFCalculator : IIDFCalculator {

        AjustmentFactor adjFactor;
        ArealReductionFactor arealRedFactor;
        IDFOutput output;
        private readonly bool _includeArealReductionFactor;

        public IDFCalculator(bool includeArealReduction) : this(new AjustmentFactor(),new ArealReductionFactor(), includeArealReduction) {

        }

        public IDFCalculator(AjustmentFactor f, ArealReductionFactor a, bool includeArealReduction) : this(f,a,null,includeArealReduction) {

        }

        #region Prop
        public int Location { get; set; } = -1;

        #endregion

        public IDFCalculator(AjustmentFactor f, ArealReductionFactor a, FCProvider fcObj, bool includeArealReduction) {
            adjFactor = f;
            arealRedFactor = a;
            ARI_FCProvider = fcObj;
            _includeArealReductionFactor = includeArealReduction;
        }

        #region IIDFCalculator
        public void Reset() {
            Location = -1;
            output = null;
        }

        public double StormDurationMinutes {
            get; set;
        }

        public ARIValues ARI {
            get; set;
        }

        public double TwoP24h {
            get; set;
        }

        public double CatchmentArea {
            get; set;
        }

        /// <summary>
        /// Created lazily when null, so readers get an empty result (NaN average intensity and
        /// depth, IsEmpty true) rather than null before any run.
        /// </summary>
        public IDFOutput Output {
            get {
                if (output == null)
                    output = new IDFOutput(_includeArealReductionFactor);
                return output;
            }
        }

        public void SetLocation(string state, string location) {
            FC4UrbanCentre d = FC4UrbanCentre.Instance;
            FCDetail f = d.Find(state, location);
            Location = d.GetIndex(f);
        }
        #endregion

        #region Partial
        #region Property
        public FCProvider ARI_FCProvider { get; set; }
        #endregion

        /// <summary>
        /// The NaN checks only catch values explicitly set to NaN: an unset double property is 0
        /// and passes. Location starts at -1, so this throws ArgumentOutOfRangeException until a
        /// valid index is set.
        /// </summary>
        public IDFOutput PrecalcFactors() {
            if (double.IsNaN(StormDurationMinutes))
                throw new ArgumentNullException("Storm Duration");
            if (double.IsNaN(TwoP24h))
                throw new ArgumentNullException("Rainfall Depth");
            if (Location < 0 || Location >= FC4UrbanCentre.Instance.List.Count)
                throw new ArgumentOutOfRangeException("Location");

            output = new IDFOutput(_includeArealReductionFactor);

            // Provider coefficients take precedence; the location table is used when there is no
            // provider or GetFC returns false for this ARI.
            bool fcWasFound = false;
            if (ARI_FCProvider != null) {
                double[] abcd;
                if (ARI_FCProvider.GetFC(ARI, out abcd)) {
                    output.A = abcd[0];
                    output.B = abcd[1];
                    output.C = abcd[2];
                    output.D = abcd[3];
                    fcWasFound = true;
                }
            }

            if (!fcWasFound) {
                FCDetail fc = FC4UrbanCentre.Instance.List[Location];
                if (fc.Coefficients.ContainsKey(ARI)) {
                    output.A = fc.Coefficients[ARI].a;
                    output.B = fc.Coefficients[ARI].b;
                    output.C = fc.Coefficients[ARI].c;
                    output.D = fc.Coefficients[ARI].d;
                }
                else {
                    // An ARI missing from the location table leaves the coefficients NaN, so the
                    // intensity comes out as NaN unless the caller puts in its own coefficients.
                    output.A = output.B = output.C = output.D = double.NaN;
                }
            }

            //Pre-calculate the AjustmentFactor first
            adjFactor.StormDuration = StormDurationMinutes;
            adjFactor.TwoP24h = TwoP24h;
            adjFactor.Location = Location;
            // Fd scales the gap between the 60- and 30-minute depths in the short-duration
            // formula; it is computed for every duration, but only durations under 30 minutes use
            // it.
            output.Fd = adjFactor.Calculate();

            arealRedFactor.StormDuration = StormDurationMinutes;
            arealRedFactor.CatchmentArea = CatchmentArea;
            // Stored on the output only; AvgRainfallIntensity stays unfactored, and IDFOutput
            // applies this factor when IncludeArealReductionFactor is true.
            output.ArealReductionFactor = arealRedFactor.Calculate();
            return output;
        }

        /// <summary>
        /// A null argument recomputes all factors from the current inputs. A non-null one is
        /// adopted as the output, and its coefficients and Fd are used as they stand, so it must
        /// already hold them. A duration of exactly 30 takes the long-duration branch.
        /// </summary>
        public void RainfallIntensity(IDFOutput intermediate) {
            if (intermediate == null)
                PrecalcFactors();
            else
                output = intermediate;
            //Calculate with formula from MSMA-2 Addendum and Errata
            if (StormDurationMinutes >= 30)
                avgRIMoreThan30Min(StormDurationMinutes);
            else
                avgRILessThan30Min(StormDurationMinutes);
        }

        /// <summary>
        /// Depth = P30 - Fd*(P60 - P30), then intensity = depth / (duration/60). Example: a
        /// 30-minute intensity of 100 gives P30 = 100*0.5 = 50, a 60-minute intensity of 70 gives
        /// P60 = 70, Fd 1.5 gives 50 - 1.5*20 = 20, and at 10 minutes R = 20/(10/60) = 120.
        /// </summary>
        private void avgRILessThan30Min(double duration) {
            double A = output.A;
            double B = output.B;
            double C = output.C;
            double D = output.D;

            // Holds the raw polynomial value at the actual duration, so LnAvgRainfallIntensity is
            // not ln of the adjusted R stored in AvgRainfallIntensity.
            double lnP60 = LnAvgRainfallIntensity(A, B, C, D, duration);//eq 1
            output.LnAvgRainfallIntensity = lnP60;

            double lnP30 = LnAvgRainfallIntensity(A, B, C, D, 30);//eq 2
            double p30Rain = Math.Exp(lnP30);

            double p30RainAdj = p30Rain * 0.5;

            double lnP70 = LnAvgRainfallIntensity(A, B, C, D, 60);// eq 1
            double p60Rain = Math.Exp(lnP70);

            double new_dur_Rain = p30RainAdj - output.Fd * (p60Rain - p30RainAdj);

            double R = new_dur_Rain / (duration / 60d);//eq 3

            output.IsDurationLessThan30 = true;
            output.P30LnRainfallIntensity = lnP30;
            output.P30RainfallIntensity = p30Rain;
            output.P30RainfallDepth = p30RainAdj;

            output.P60LnRainfallIntensity = lnP70;
            output.P60RainfallIntensity = p60Rain;
            output.P60RainfallDepth = p60Rain;

            output.AvgRainfallIntensity = R;
            output.AvgRainfallDepth = new_dur_Rain;
        }

        /// <summary>
        /// Exp of the polynomial gives the intensity, and depth is intensity times the duration in
        /// hours: R 40 at 120 minutes gives 80.
        /// </summary>
        private void avgRIMoreThan30Min(double duration) {
            double A = output.A;

            double B = output.B;
            double C = output.C;
            double D = output.D;
            //Adjustment dont apply
            double LnR = LnAvgRainfallIntensity(A, B, C, D, duration);
            double R = Math.Exp(LnR);

            output.IsDurationLessThan30 = false;
            output.LnAvgRainfallIntensity = LnR;
            output.AvgRainfallIntensity = R;
            output.AvgRainfallDepth = R * (duration / 60d);
        }

        /// <summary>
        /// Evaluates a + b*ln t + c*(ln t)^2 + d*(ln t)^3 with t in minutes. At t = 1 every log
        /// term is zero and the result is a. A duration of zero or below makes Math.Log return
        /// negative infinity or NaN, which carries into the result.
        /// </summary>
        public static double LnAvgRainfallIntensity(double a, double b, double c, double d, double duration) {
            double lx = Math.Log(duration) * b;
            double lx2 = Math.Pow(Math.Log(duration), 2) * c;
            double lx3 = Math.Pow(Math.Log(duration), 3) * d;

            return a + lx + lx2 + lx3;
        }

        /// <summary>
        /// Passes the current output field, so an existing result is reused and only a null one
        /// triggers PrecalcFactors. Any exception, including the input checks, is caught and
        /// reported only as false.
        /// </summary>
        public bool Analyze() {
            try {
                RainfallIntensity(output);
                return true;
            } catch {
                return false;
            }
        }

        #endregion

        #region IIDFCalculator

        public string ErrorMessage {
            get {
                return "";
            }
        }
        #endregion

        #region IIDFCalculator Members
        /// <summary>
        /// Returns the field without the lazy creation done by Output, so it can be null. The
        /// setter casts with as, so an IIntermediateResult of any other type sets the output to
        /// null.
        /// </summary>
        public IIntermediateResult Input {
            get {
                return output;
            }
            set {
                output = value as IDFOutput;
            }
        }

        IIDFOutput IIDFCalculator.Output {
            get {
                return this.output;
            }
            set {
                this.output = value as IDFOutput;
            }
        }

        public void ResetOutput() {
            this.output = null;
        }

        public double EffectiveRainfallIntensity {
            get {
                return Output.EffectiveRainfallIntensity;
            }
        }
        #endregion
    }
}
