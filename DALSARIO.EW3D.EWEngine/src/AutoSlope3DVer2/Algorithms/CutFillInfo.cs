/*
 * Holds a cut ratio, a fill ratio and a slope-in ratio as a plain value type, and can be built
 * from a CutFillRatio by an explicit cast.
 */
using DALSARIO.EW3D.EWData;

namespace DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.Algorithms {
    public struct CutFillInfo {
        public double CutRatio;
        public double FillRatio;
        public double SlopeInRatio;

        public CutFillInfo(double cutRatio, double fillRatio, double slopeInRatio) {
            this.SlopeInRatio = slopeInRatio;
            this.CutRatio = cutRatio;
            this.FillRatio = fillRatio;
        }

        /// <summary>
        /// Only the three ratios are copied across; any other settings on the CutFillRatio are not
        /// kept.
        /// </summary>
        public static explicit operator CutFillInfo(CutFillRatio pt) {
            return new CutFillInfo(pt.CutRatio, pt.FillRatio, pt.SlopeInRatio);
        }
    }
}
