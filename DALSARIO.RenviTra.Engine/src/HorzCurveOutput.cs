/*
 * Holds the computed values of one horizontal curve as read-only properties, set only by the
 * constructors: position, tangent bearings, deviation angle, IP and tangent lengths, radius,
 * spiral data, arc, external, chord and middle-ordinate values. The two constructors differ only
 * in taking one spiral curvature or separate in and out curvatures. Three interface members are
 * not available and throw when read.
 */
namespace DALSARIO.RenviTra.Engine
{
    public class HorzCurveOutput : IHorzOutput
    {
        /// <summary>
        /// Arguments map positionally to properties in declaration order, and since all are doubles
        /// a swapped pair still compiles. This overload takes 19 values and sets only
        /// SpiralCurvature, leaving SpiralCurvatureIn and SpiralCurvatureOut at 0.
        /// </summary>
        public HorzCurveOutput(double cN, double cE, double tanBearingIn, double tanBearingOut, double angle, double ipLenIn, double ipLenOut, double radius,
            double spiralLenIn, double spiralLenOut, double degCurve, double spiralCurve, double arcLen,
            double arcAngle, double tanLenIn, double tanLenOut, double extDist, double chordDist, double midOrdinate)
        {
            N = cN;
            E = cE;
            TangentBearingIn = tanBearingIn;
            TangentBearingOut = tanBearingOut;
            DeviationAngle = angle;
            IPLengthIn = ipLenIn;
            IPLengthOut = ipLenOut;
            Radius = radius;
            SpiralLengthIn = spiralLenIn;
            SpiralLengthOut = spiralLenOut;
            DegreeOfCurvature = degCurve;
            SpiralCurvature = spiralCurve;
            ArcLength = arcLen;
            ArcAngle = arcAngle;
            TangentLengthIn = tanLenIn;
            TangentLengthOut = tanLenOut;
            ExternalDistance = extDist;
            ChordDistance = chordDist;
            MiddleOrdinate = midOrdinate;
        }

        /// <summary>
        /// The 20-value overload, chosen by argument count alone. Here spiralCurveIn fills both
        /// SpiralCurvature and SpiralCurvatureIn, so the two always agree.
        /// </summary>
        public HorzCurveOutput(double cN, double cE, double tanBearingIn, double tanBearingOut, double angle, double ipLenIn, double ipLenOut, double radius,
            double spiralLenIn, double spiralLenOut, double degCurve, double spiralCurveIn, double spiralCurveOut, double arcLen,
            double arcAngle, double tanLenIn, double tanLenOut, double extDist, double chordDist, double midOrdinate)
        {
            N = cN;
            E = cE;
            TangentBearingIn = tanBearingIn;
            TangentBearingOut = tanBearingOut;
            DeviationAngle = angle;
            IPLengthIn = ipLenIn;
            IPLengthOut = ipLenOut;
            Radius = radius;
            SpiralLengthIn = spiralLenIn;
            SpiralLengthOut = spiralLenOut;
            DegreeOfCurvature = degCurve;
            SpiralCurvatureIn = SpiralCurvature = spiralCurveIn;
            SpiralCurvatureOut = spiralCurveOut;
            ArcLength = arcLen;
            ArcAngle = arcAngle;
            TangentLengthIn = tanLenIn;
            TangentLengthOut = tanLenOut;
            ExternalDistance = extDist;
            ChordDistance = chordDist;
            MiddleOrdinate = midOrdinate;
        }

        public double N { get; private set; }
        public double E { get; private set; }
        public double TangentBearingIn { get; private set; }
        public double TangentBearingOut { get; private set; }
        public double DeviationAngle { get; private set; }
        public double IPLengthIn { get; private set; }
        public double IPLengthOut { get; private set; }
        public double Radius { get; private set; }
        public double SpiralLengthIn { get; private set; }
        public double SpiralLengthOut { get; private set; }
        public double DegreeOfCurvature { get; private set; }
        public double SpiralCurvature { get; private set; }
        public double SpiralCurvatureIn { get; private set; }
        public double SpiralCurvatureOut { get; private set; }
        public double ArcLength { get; private set; }
        public double ArcAngle { get; private set; }
        public double TangentLengthIn { get; private set; }
        public double TangentLengthOut { get; private set; }
        public double ExternalDistance { get; private set; }
        public double ChordDistance { get; private set; }
        public double MiddleOrdinate { get; private set; }
        // Not computed, as in HorzCurve.
        public double ChordBearing => throw new System.NotSupportedException();
        /// <summary>
        /// Like ChordBearing, TransKIn and TransKOut throw NotSupportedException on every read, so
        /// code that reads all IHorzOutput members must skip these three.
        /// </summary>
        public double TransKIn => throw new System.NotSupportedException();
        public double TransKOut => throw new System.NotSupportedException();
    }
}
