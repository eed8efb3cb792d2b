/*
 * Checks pipe outline geometry: EdgeGeometry builds the bounds and mesh of a PipeShape, and
 * LineOffsetHelper offsets a 3D polyline and resolves corners where the offset line would loop
 * back on itself.
 */
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm.Bindings;
using DALSARIO.Networks.Data;
using DALSARIO.Networks.EdgeGeometries;
using DALSARIO.Networks.Helper;
using Xunit;

namespace DALSARIO.Networks.Tests
{
    public class GeometryTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so weak binding events are switched off
        /// before every one.
        /// </summary>
        public GeometryTests() => Binding.WeakEventsAllowed = false;

        [Fact]
        public void A_pipes_outline_is_offset_to_both_sides_trimmed_inside_its_bend_and_meshed_along_it()
        {
            var data = new PipeShape
            {
                Shape = new[] { new Point3D(0, 0, 0), new Point3D(10, 0, 0), new Point3D(10, 10, 0) },
                InnerWidth = 2,
                OuterWidth = 4,
                LengthM = 0.02,
                InverseGradient = 100,
                StartIL = 1,
                Profile = new[] { new PointD(-1, 0), new PointD(1, 0) },
            };
            var geometry = new EdgeGeometry(data);

            // With OuterWidth 4 the outline lies 2 to each side of the L-shaped centre line; at
            // the bend the inside corner is cut to (8, 2) and the outside corner is chamfered from
            // (10, -2) to (12, 0).
            Assert.Equal(new[] { (0d, -2d), (10, -2), (12, 0), (12, 10), (8, 10), (8, 2), (0, 2) }, geometry.Bounds.PointList.Select(p => (p.X, p.Y)));
            Assert.NotEmpty(geometry.Mesh.Elements);

            // Right puts the whole width on the right of travel, from 0 to -4 along the first leg,
            // and the same geometry object reports the new bounds.
            data.OffsetDirection = OffsetDirection.Right;
            Assert.Equal(new[] { (0d, -4d), (10, -4), (14, 0), (14, 10), (10, 10), (10, 0), (0, 0) }, geometry.Bounds.PointList.Select(p => (p.X, p.Y)));
        }

        [Fact]
        public void A_corner_that_cuts_a_loop_out_of_an_offset_line_takes_the_height_where_the_offset_segments_cross()
        {
            // Down x = 0 and back up a slope: the inside offset of the first segment (height = y)
            // crosses that of the last one at y = 1.72, so the corner lies 1.72 high.
            var points = new[] { new Point3D(0, 10, 10), new Point3D(0, 0, 0), new Point3D(10, 0, 10), new Point3D(10, 0.5, 10), new Point3D(0, 3, 0) }.ToList();

            var corner = new LineOffsetHelper().Offset(points, -1)[1].Position;

            Assert.Equal(1, corner.X, 6);
            Assert.Equal(corner.Y, corner.Z, 6);
        }
    }
}
