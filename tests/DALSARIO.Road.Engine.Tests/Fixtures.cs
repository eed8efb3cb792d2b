using System.Collections.Generic;
using System.Linq;
using DALSARIO.EW3D.Data.Entities;
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm.Bindings;
using DALSARIO.Road.Data.Entities;
using DALSARIO.Road.Data.Entities.Vertical;
using DALSARIO.Road.Engine.EntityEngines;
using DALSARIO.Road.Engine.EntityEngines.Vertical;

namespace DALSARIO.Road.Engine.Tests
{
    /// <summary>
    /// Under Mono the road string, its alignments and horizontal elements do not load (WPF types
    /// and weak-event managers), so the jobs run on the engines and generators the road engine
    /// builds from them.
    /// </summary>
    internal static class Fixtures
    {
        // WPF weak-event managers are not implemented under Mono.
        static Fixtures() => Binding.WeakEventsAllowed = false;

        public static void Init() { }

        /// <summary>
        /// A vertical profile of three points with one curve, its engines joined as the vertical
        /// alignment engine joins them: lines and curve in chainage order, looked up by chainage.
        /// </summary>
        public class Profile
        {
            public VerticalPoint Start, Crest, End;
            public VerticalCurve Curve;
            public VerticalLineEngine LineIn, LineOut;
            public VerticalCurveEngine CurveEngine;
            private ChainageEntityLookup<IGeometrySource> _lookup;

            public Profile(double levelStart, double levelPvi, double levelEnd, double curveLength, bool updateVcl = true)
            {
                Start = new VerticalPoint(0, levelStart) { Mark = "V1" };
                Crest = new VerticalPoint(100, levelPvi) { Mark = "V2" };
                End = new VerticalPoint(200, levelEnd) { Mark = "V3" };
                var lineIn = new VerticalLine { FromPoint = Start, ToPoint = Crest };
                var lineOut = new VerticalLine { FromPoint = Crest, ToPoint = End };
                Curve = new VerticalCurve { CurvePoint = Crest };
                lineIn.CurveOut = Curve;
                lineOut.CurveIn = Curve;

                var mapping = new EngineMapping<VerticalLine, VerticalCurve, VerticalLineEngine, VerticalCurveEngine>(
                    (l, m) => new VerticalLineEngine(l, m, null),
                    (c, m) => new VerticalCurveEngine(c, m, null, new VerticalAlignmentParams { UpdateVCL = updateVcl }, null));
                LineIn = mapping.Get(lineIn);
                CurveEngine = mapping.Get(Curve);
                LineOut = mapping.Get(lineOut);
                LineOut.IsFirstLine = false;
                Curve.Length.Length = curveLength;
                Refresh();
            }

            public void Refresh()
            {
                LineIn.SetLengthBeforeAfter();
                CurveEngine.SetLengthBeforeAfter();
                LineOut.SetLengthBeforeAfter();
                _lookup = new ChainageEntityLookup<IGeometrySource>(new IGeometrySource[] { LineIn, CurveEngine, LineOut }, e => e.LengthAfter);
            }

            public double LevelAt(double chainage) => _lookup[chainage].PointAt(chainage).Y;
        }

        public static Platform Rectangle(double x0, double y0, double x1, double y1) =>
            new Platform(new Polygon3D(new List<Point3D> { new Point3D(x0, y0, 0), new Point3D(x1, y0, 0), new Point3D(x1, y1, 0), new Point3D(x0, y1, 0) }));

        public static double Area(IEnumerable<Platform> platforms) => platforms.Sum(p => System.Math.Abs(p.Shape.Area));
    }
}
