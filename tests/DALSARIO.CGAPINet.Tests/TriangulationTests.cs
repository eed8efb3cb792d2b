using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Geometry;
using Xunit;
using static DALSARIO.CGAPINet.Tests.Shapes;

namespace DALSARIO.CGAPINet.Tests
{
    public class TriangulationTests
    {
        /// <summary>
        /// Places count points evenly round the circle, starting at angle turn in radians.
        /// </summary>
        static List<PointD> Circle(double radius, int count, double turn = 0)
        {
            return Enumerable.Range(0, count)
                .Select(i => new PointD(radius * Math.Cos(turn + i * 2 * Math.PI / count), radius * Math.Sin(turn + i * 2 * Math.PI / count)))
                .ToList();
        }

        /// <summary>
        /// Points on the plane z = 1 + x + 2y over a 3 x 3 grid of (0, 0)-(2, 2).
        /// </summary>
        static List<Point3D> Plane()
        {
            var points = new List<Point3D>();
            for (int x = 0; x <= 2; x++)
                for (int y = 0; y <= 2; y++)
                    points.Add(new Point3D(x, y, 1 + x + 2 * y));
            return points;
        }

        [Fact]
        public void DelaunayTriangulationOfASquareAndItsCentreHasFourTrianglesAroundTheCentre()
        {
            var points = new List<Point3D> { new Point3D(0, 0, 0), new Point3D(2, 0, 0), new Point3D(2, 2, 0), new Point3D(0, 2, 0), new Point3D(1, 1, 1) };

            var mesh = CGAPIInteropWrapper.DelaunayTriangulation(points, 1e-20);

            Assert.Equal(4, mesh.Elements.Count);
            // Input coordinates come back unchanged, so exact comparison is used.
            int centre = mesh.Coordinates.FindIndex(p => p.X == 1 && p.Y == 1 && p.Z == 1);
            Assert.All(mesh.Elements, e => Assert.Contains(centre, e.NodeList));
            Assert.Equal(4, mesh.Area2D(), 9);
        }

        [Fact]
        public void DelaunayTriangulationFirstKeepsOnePointPerGridCell()
        {
            // (0.2, 0.2) and (0.3, 0.3) share a unit cell. With all four points, (0.3, 0.3) lies
            // inside the hull and three triangles result.
            var points = new List<Point3D> { new Point3D(0.2, 0.2, 0), new Point3D(0.3, 0.3, 0), new Point3D(5.2, 0.2, 0), new Point3D(0.2, 5.2, 0) };

            Assert.Equal(3, CGAPIInteropWrapper.DelaunayTriangulation_Plane3D(points).Count);
            // With a 1.0 grid, one of the close pair is dropped and the three left make one
            // triangle.
            Assert.Single(CGAPIInteropWrapper.DelaunayTriangulation_Plane3D(points, 1.0));
        }

        [Fact]
        public void DelaunayTriangulationOfAPolygonDropsTrianglesOutsideIt()
        {
            var outline = new Polygon3D(LShape().PointList.Select(p => new Point3D(p, 0)).ToList());

            var triangles = CGAPIInteropWrapper.DelaunayTriangulation_Polygon3D(outline);

            Assert.Equal(3, triangles.Sum(t => ((PolygonD)t).Area), 9);
        }

        [Fact]
        public void AlphaShapeOfPointsOnARingFindsTheRing()
        {
            // The inner ring is turned 0.05 rad so its points fall between the outer ones.
            List<PointD> outer = Circle(10, 60), inner = Circle(9, 60, 0.05);

            using (var alpha = new AlphaShapeManager2D(outer.Concat(inner).ToList(), AlphaShapeMode.REGULARIZED))
            {
                var ring = alpha.ComputeAlphaLevel(alpha.OptimalAlpha).PolygonList();

                Assert.Equal(new PolygonD(outer).Area - new PolygonD(inner).Area, Area(ring), 6);
                Assert.DoesNotContain(ring, t => t.Contains(new PointD(0, 0)));
                // The last level of the spectrum fills the whole convex hull.
                var hull = alpha.ComputeAlphaLevel2(alpha.AlphaLevels.Count - 1).PolygonList();
                Assert.Equal(new PolygonD(outer).Area, Area(hull), 6);
                // A level one past the end gives an empty mesh, not an exception.
                Assert.Empty(alpha.ComputeAlphaLevel2(alpha.AlphaLevels.Count).Elements);
            }
        }

        [Fact]
        public void AlphaShape3DLiftsTheShapeBackToThePointsHeights()
        {
            // The height is each point's index, so every point has its own height.
            var points = Circle(10, 30).Concat(Circle(9, 30, 0.1)).Select((p, i) => new Point3D(p, i)).ToList();

            // The true flag turns clustering off, so every point is kept.
            using (var alpha = new AlphaShapeManager3D(points, new ClusterPointData(true, 0)))
            {
                var mesh = alpha.ComputeAlphaLevel(alpha.OptimalAlpha);

                // A ring of 30 + 30 points closes into 2 × 30 triangles.
                Assert.Equal(60, mesh.Elements.Count);
                Assert.All(mesh.Coordinates, p => Assert.Contains(p, points));
            }
        }

        [Fact]
        public void AlphaShapeOfTooFewPointsIsEmpty()
        {
            using (var alpha = new AlphaShapeManager2D(new List<PointD> { new PointD(0, 0), new PointD(1, 0) }, AlphaShapeMode.GENERAL))
            {
                // Two points make no triangle, so there is no optimal alpha and each level is
                // empty.
                Assert.Equal(-1, alpha.OptimalAlpha);
                Assert.Empty(alpha.ComputeAlphaLevel(1).Elements);
                Assert.Empty(alpha.ComputeAlphaLevel2(0).Elements);
            }
        }

        [Fact]
        public void ClusterPointsKeepsOnePointPerGridCell()
        {
            // The first two points share the unit cell (0, 0), so one of them goes.
            var points = new List<PointD> { new PointD(0.1, 0.1), new PointD(0.2, 0.3), new PointD(5.1, 5.1) };

            var clustered = CGAPIInteropWrapper.ClusterPoints(points, new ClusterPointData(false, 1.0));

            Assert.Equal(2, clustered.Count);
            Assert.Contains(new PointD(5.1, 5.1), clustered);
            // When clustering is off, the same list instance comes back.
            Assert.Same(points, CGAPIInteropWrapper.ClusterPoints(points, new ClusterPointData(true, 1.0)));
        }

        [Fact]
        public void ConstrainedMeshCoversThePolygonsOnly()
        {
            var triangles = CGAPIInteropWrapper.CreateMeshCDT(LShape(), Square(5, 5, 1));

            // Absolute areas, so a triangle's winding does not reduce the sum: 3 for the L plus 1
            // for the square.
            Assert.Equal(4, triangles.Sum(t => Math.Abs(t.Area())), 9);
            Assert.DoesNotContain(triangles, t => t.ToPolygon().Contains(new PointD(1.5, 1.5)));
        }

        [Fact]
        public void GenPolyWithOpeningMeshesAroundTheHole()
        {
            // 16 − 1 for the hole gives 15.
            var mesh = CGAPIInteropWrapper.GenPolyWithOpening(1, new PolyHoles(Square(0, 0, 4), Square(1, 1, 1)));

            Assert.Equal(15, Area(mesh.PolygonList()), 9);
            // No triangle is larger than a grid cell.
            Assert.All(mesh.PolygonList(), t => Assert.InRange(t.Area, 0, 1));
            Assert.DoesNotContain(mesh.PolygonList(), t => Square(1, 1, 1).Contains(t.Centroid));
        }

        [Fact]
        public void GeneratedSurfacesPassThroughTheirPoints()
        {
            var data = Plane();

            var surface = CGAPIInteropWrapper.Gen3DSurface(0.5, data, InterpolationTechnique.LINEAR);
            Assert.Equal(4, surface.Area2D(), 9);
            Assert.All(data, p => Assert.Contains(p, surface.Coordinates));
            Assert.All(surface.Coordinates, p => Assert.Equal(1 + p.X + 2 * p.Y, p.Z, 9));

            // The unit opening removes 1 of the 4. Its centre node (1, 1) has height 1 + 1 + 2 =
            // 4.
            var opening = CGAPIInteropWrapper.Gen3DSurfaceWithOpening(0.5, data, InterpolationTechnique.NEAREST,
                new PolyHoles(Square(0, 0, 2), Square(0.5, 0.5, 1)));
            Assert.Equal(3, opening.Area2D(), 9);
            Assert.DoesNotContain(new Point3D(1, 1, 4), opening.Coordinates);
        }

        [Fact]
        public void InterpolateFollowsEachTechnique()
        {
            var data = Plane();
            var query = new List<PointD> { new PointD(0.4, 0.7), new PointD(0.1, 0.2), new PointD(1, 1) };

            var linear = CGAPIInteropWrapper.Interpolate(data, query, InterpolationTechnique.LINEAR);
            var nearest = CGAPIInteropWrapper.Interpolate(data, query, InterpolationTechnique.NEAREST);
            var cubic = CGAPIInteropWrapper.Interpolate(data, query, InterpolationTechnique.CUBIC);
            var v4 = CGAPIInteropWrapper.Interpolate(data, query, InterpolationTechnique.V4);

            // On the plane, linear is exact: (0.4, 0.7) gives 1 + 0.4 + 1.4 = 2.8.
            Assert.Equal(new[] { 2.8, 1.5, 4 }, linear.Select(z => Math.Round(z, 9)));
            // Nearest takes the grid node: (0, 1) gives 3, and (0, 0) gives 1.
            Assert.Equal(new[] { 3.0, 1, 4 }, nearest);
            Assert.Equal(2.8, cubic[0], 6);
            // The biharmonic spline passes through the data.
            Assert.Equal(4, v4[2], 6);
        }

        [Fact]
        public void ConvexHullsHaveTheirVolumeAndArea()
        {
            var cube = new List<Point3D>();
            // Bits 1, 2 and 4 of i choose 0 or 2 for x, y and z, giving a cube of side 2.
            for (int i = 0; i < 8; i++) cube.Add(new Point3D(2 * (i & 1), i & 2, (i & 4) / 2));
            cube.Add(new Point3D(1, 1, 1));

            var hull = CGAPIInteropWrapper.ConvexHull(cube, out double volume);

            Assert.Equal(8, volume, 9);
            // Volume 2³ = 8 and 6 faces × 2 triangles. The centre point, number 8, is on no face.
            Assert.Equal(12, hull.Elements.Count);
            Assert.DoesNotContain(hull.Elements, e => e.NodeList.Contains(8));

            // The square's area is 4, and its centre is not on the hull.
            var outline = CGAPIInteropWrapper.ConvexHull(Square(0, 0, 2).PointList.Append(new PointD(1, 1)), out double area);
            Assert.Equal(4, area, 9);
            Assert.Equal(4, outline.Count);
        }

        [Fact]
        public void MinimumAreaBoundingBoxFollowsARotatedRectangle()
        {
            double c = Math.Cos(0.5), s = Math.Sin(0.5);
            // A 2 × 1 rectangle turned 0.5 rad.
            var rectangle = new PolygonD(new PointD(0, 0), new PointD(2 * c, 2 * s), new PointD(2 * c - s, 2 * s + c), new PointD(-s, c));

            var box = rectangle.MinimumAreaBoundingBox();

            Assert.Equal(4, box.PCount);
            Assert.Equal(2, box.Area, 6);
        }

        [Fact]
        public void OptimalConvexApproximationSplitsTheLInTwo()
        {
            var parts = CGAPIInteropWrapper.PolygonOptimalConvexApproximation(new[] { LShape(), Square(5, 5, 1) });

            // The L needs two convex parts. The square is already convex.
            Assert.Equal(new[] { 2, 1 }, parts.Select(p => p.Count));
            Assert.Equal(3, Area(parts[0]), 9);
        }

        [Fact]
        public void LinearProgramIsSolvedOrReportedInfeasible()
        {
            // Minimise -x - y with x + y <= 4 and 0 <= x, y <= 3.
            var optimal = CGAPIInteropWrapper.SolveLinearProgram(new double[] { -1, -1 }, new double[0, 2], new double[0],
                new double[,] { { 1, 1 } }, new double[] { 4 }, new double[] { 0, 0 }, new double[] { 3, 3 });

            // Many x, y reach x + y = 4, so only the sum is checked.
            Assert.Equal(LinearProgrammingOutput.State.Optimal, optimal.Status);
            Assert.Equal(-4, optimal.FuncValue, 9);
            Assert.Equal(4, optimal.VarValues.Sum(), 9);

            // x = 5 cannot hold under x <= 3.
            var infeasible = CGAPIInteropWrapper.SolveLinearProgram(new double[] { 1 }, new double[,] { { 1 } }, new double[] { 5 },
                new double[0, 1], new double[0], new double[] { 0 }, new double[] { 3 });

            Assert.Equal(LinearProgrammingOutput.State.Infeasible, infeasible.Status);
        }

        [Fact]
        public void MergeJoinsMeshesOnTheirSharedPoints()
        {
            var first = ElementCoordinate3D.ConvertToElemCoord(new Plane3D(new Point3D(0, 0, 0), new Point3D(1, 0, 0), new Point3D(0, 1, 0)));
            var second = ElementCoordinate3D.ConvertToElemCoord(new Plane3D(new Point3D(1, 0, 0), new Point3D(1, 1, 0), new Point3D(0, 1, 0)));

            var merged = ElementCoordinate3D.Merge(first, second);

            // The shared corners (1, 0, 0) and (0, 1, 0) are kept once, leaving 3 + 3 − 2 = 4
            // points.
            Assert.Equal(4, merged.Coordinates.Count);
            Assert.Equal(1, merged.Area2D(), 9);
        }

        [Fact]
        public void RemoveInvalidPolygonsDropsThoseWithoutArea()
        {
            // Two points, or three on one line, enclose no area.
            var polygons = new List<PolygonD>
            {
                new PolygonD(new PointD(0, 0), new PointD(1, 0)),
                new PolygonD(new PointD(0, 0), new PointD(1, 0), new PointD(2, 0)),
                Square(0, 0, 1),
            };

            // The list is changed in place.
            CGAPIInteropWrapper.RemoveInvalidPolygons(polygons);

            Assert.Equal(1, Assert.Single(polygons).Area, 9);
        }
    }
}
