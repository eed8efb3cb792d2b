using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm.Bindings;
using DALSARIO.Networks.Data;
using DALSARIO.Networks.EdgeGeometries;
using Xunit;

namespace DALSARIO.Networks.Tests
{
    public class GeometryTests
    {
        /// <summary>
        /// Weak-event managers are not implemented on Mono, so the bindings use plain events.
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

            // Outer half-width 2 puts the sides at y = -2 and y = 2. The outer corner is cut from
            // (10,-2) to (12,0), and the inner corner is trimmed to (8,2).
            Assert.Equal(new[] { (0d, -2d), (10, -2), (12, 0), (12, 10), (8, 10), (8, 2), (0, 2) }, geometry.Bounds.PointList.Select(p => (p.X, p.Y)));
            Assert.NotEmpty(geometry.Mesh.Elements);

            // With a right offset the centre line becomes the left edge, so the outline spans y =
            // 0 to -4 instead of 2 to -2.
            data.OffsetDirection = OffsetDirection.Right;
            Assert.Equal(new[] { (0d, -4d), (10, -4), (14, 0), (14, 10), (10, 10), (10, 0), (0, 0) }, geometry.Bounds.PointList.Select(p => (p.X, p.Y)));
        }
    }
}
