// Stand-in additions for VectorDraw that the pipe networks call: a B-spline curve
// (VectorDraw.Professional.vdFigures) that the drawing import reads, traced through its control
// points as a clamped B-spline of degree 3 (less for fewer points); for the renderers, the theme
// grey of dimensions, a dash-dot line type, adding a list of figures to a selection and moving a
// selection from a base point to a destination. Own code written from the callers.
using System;
using System.Drawing;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdCollections;

namespace VectorDraw.Professional.vdFigures
{
    public class BSpline : vdCurve
    {
        public gPoints ControlPoints { get; set; } = new gPoints();

        /// <summary>The curve from its first to its last control point, in segmentsPerCircle equal parameter steps.</summary>
        internal override gPoints GetCurvePoints(int segmentsPerCircle)
        {
            var res = new gPoints();
            int n = ControlPoints.Count;
            if (n < 2)
            {
                for (int i = 0; i < n; i++) res.Add(new gPoint(ControlPoints[i]));
                return res;
            }
            int degree = Math.Min(3, n - 1);
            // Clamped uniform knots: degree + 1 zeros, evenly spaced inner knots, degree + 1 ones.
            var knots = new double[n + degree + 1];
            for (int i = 0; i < knots.Length; i++) knots[i] = Math.Min(1.0, Math.Max(0.0, (double)(i - degree) / (n - degree)));
            for (int s = 0; s <= segmentsPerCircle; s++) res.Add(Evaluate(knots, degree, (double)s / segmentsPerCircle));
            return res;
        }

        /// <summary>De Boor's algorithm at parameter t.</summary>
        private gPoint Evaluate(double[] knots, int degree, double t)
        {
            int n = ControlPoints.Count;
            int k = degree;
            while (k < n - 1 && t >= knots[k + 1]) k++;
            var d = new gPoint[degree + 1];
            for (int j = 0; j <= degree; j++) d[j] = new gPoint(ControlPoints[j + k - degree]);
            for (int r = 1; r <= degree; r++)
            {
                for (int j = degree; j >= r; j--)
                {
                    double lo = knots[j + k - degree], hi = knots[j + 1 + k - r];
                    double a = hi == lo ? 0 : (t - lo) / (hi - lo);
                    d[j] = d[j - 1] * (1 - a) + d[j] * a;
                }
            }
            return d[degree];
        }
    }
}

namespace VectorDraw.Professional.vdObjects
{
    /// <summary>Colours of the drawing theme.</summary>
    public enum VdConstColorTheme
    {
        /// <summary>A dark grey, 10% light.</summary>
        VdThColorGray10
    }

    public partial class vdColor
    {
        public vdColor(VdConstColorTheme theme)
        {
            SystemColor = Color.FromArgb(26, 26, 26);
        }
    }
}

namespace VectorDraw.Professional.vdCollections
{
    public partial class vdLineTypes
    {
        public vdPrimaries.vdLineType DPIDashDot => Add("DPIDASHDOT");
    }

    public partial class vdSelection
    {
        public void AddRange(vdEntities entities) => AddRange(entities, AddItemCheck.AllwaysAdd);
    }
}

namespace VectorDraw.Professional.CommandLines
{
    public partial class vdCommandAction
    {
        /// <summary>Moves every figure of the selection by the step from basePoint to destination.</summary>
        public bool CmdMove(vdSelection selection, gPoint basePoint, gPoint destination)
        {
            var move = new Matrix();
            move.TranslateMatrix(destination - basePoint);
            foreach (var figure in selection)
                figure.Transformby(move);
            return true;
        }
    }
}
