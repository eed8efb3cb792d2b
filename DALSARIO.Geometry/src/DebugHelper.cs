/*
 * Extension methods that print geometry values as C# constructor expressions for pasting into test
 * cases. Each shape overload builds its text from the overloads for its parts: lines and polygons
 * go through the point overloads, and points through the double overload, so every number is
 * formatted the same way. Parts are joined with a comma and space inside the constructor's
 * parentheses.
 */
using System.Globalization;
using System.Linq;
using System.Text;

namespace DALSARIO.Geometry
{
    public static class DebugHelper
    {
        /// <summary>
        /// The invariant culture keeps '.' as the decimal separator, so a comma-decimal current
        /// culture cannot turn the text into invalid C#.
        /// </summary>
        public static string ToTestCase(this double d)
        {
            // "R" round-trips the double, so the generated test case rebuilds exactly the same
            // value.
            return d.ToString("r", CultureInfo.InvariantCulture);
        }

        public static string ToTestCase(this PointD point)
        {
            // For example, a point at 1.5, -2 prints as new PointD(1.5, -2).
            return $"new PointD({point.X.ToTestCase()}, {point.Y.ToTestCase()})";
        }

        public static string ToTestCase(this LineD line)
        {
            return $"new LineD({line.StartPoint.ToTestCase()}, {line.EndPoint.ToTestCase()})";
        }

        public static string ToTestCase(this PolygonD poly)
        {
            var sb = new StringBuilder();
            sb.Append("new PolygonD(");
            // The method group resolves to the ToTestCase overload that matches the element type.
            sb.Append(string.Join(", ", poly.PointList.Select(ToTestCase)));
            sb.Append(")");
            return sb.ToString();
        }

        public static string ToTestCase(this Point3D point)
        {
            return $"new Point3D({point.X.ToTestCase()}, {point.Y.ToTestCase()}, {point.Z.ToTestCase()})";
        }

        public static string ToTestCase(this Line3D line)
        {
            return $"new Line3D({line.StartPoint.ToTestCase()}, {line.EndPoint.ToTestCase()})";
        }

        public static string ToTestCase(this Polygon3D poly)
        {
            var sb = new StringBuilder();
            sb.Append("new Polygon3D(");
            sb.Append(string.Join(", ", poly.PtList.Select(ToTestCase)));
            sb.Append(")");
            return sb.ToString();
        }

        public static string ToTestCase(this PolyHoles poly)
        {
            var sb = new StringBuilder();
            sb.Append("new PolyHoles(");
            // The exterior comes first, then each interior, matching the argument order the
            // printed PolyHoles constructor call expects.
            sb.Append(string.Join(", ", new[] { poly.Exterior.ToTestCase() }.Concat(poly.Interiors.Select(ToTestCase))));
            sb.Append(")");
            return sb.ToString();
        }
    }
}
