using System.Collections.Generic;
using System.Linq;
using DALSARIO.Geometry;
using Xunit;
using static DALSARIO.CGAPINet.Tests.Shapes;

namespace DALSARIO.CGAPINet.Tests
{
    /// <summary>
    /// Overlays of platforms and meshes on terrain, checked by areas and by heights on a known
    /// plane.
    /// </summary>
    public class OverlayTests
    {
        /// <summary>
        /// Survey points on a 5 m grid over (0, 0)-(10, 10), on the plane z = x + 2y.
        /// </summary>
        static List<Point3D> Terrain()
        {
            var points = new List<Point3D>();
            for (int x = 0; x <= 10; x += 5)
                for (int y = 0; y <= 10; y += 5)
                    points.Add(new Point3D(x, y, x + 2 * y));
            return points;
        }

        static void AssertOnTerrain(IEnumerable<Polygon3D> pieces)
        {
            // Every piece's vertex must lie on z = x + 2y. The terrain is that plane, so its
            // interpolation is exact.
            Assert.All(pieces.SelectMany(p => p.PtList), p => Assert.Equal(p.X + 2 * p.Y, p.Z, 9));
        }

        [Fact]
        public void OverlayComputeGivesTheTerrainUnderEachPlatform()
        {
            // The squares of side 4 and 2 both lie inside the terrain.
            var platforms = new List<List<PointD>> { Square(2, 2, 4).PointList, Square(7, 1, 2).PointList };

            var pieces = CGAPIInteropWrapper.OverlayCompute(Terrain(), platforms, 0.1);

            // One list of pieces comes back per platform, in input order.
            Assert.Equal(2, pieces.Count);
            Assert.Equal(16, pieces[0].Sum(p => ((PolygonD)p).Area), 9);
            Assert.Equal(4, pieces[1].Sum(p => ((PolygonD)p).Area), 9);
            AssertOnTerrain(pieces.SelectMany(p => p));
        }

        [Fact]
        public void OverlayComputeLeavesOutThePlatformBeyondTheTerrain()
        {
            // The square reaches (12, 12), so only its 2 × 2 corner inside the terrain remains.
            var pieces = CGAPIInteropWrapper.OverlayCompute(Terrain(), Square(8, 8, 4).PointList, 0.1);

            Assert.Equal(4, pieces.Sum(p => ((PolygonD)p).Area), 9);
            AssertOnTerrain(pieces);
        }

        [Fact]
        public void ComputeIntersectionCutsTheMeshFacesByThePlatforms()
        {
            // All four points lie on z = x + 2y, for example (4, 4) has 4 + 8 = 12.
            var points = new List<Point3D> { new Point3D(0, 0, 0), new Point3D(4, 0, 4), new Point3D(4, 4, 12), new Point3D(0, 4, 8) };
            var lines = new List<EdgeIndex> { new EdgeIndex(0, 1), new EdgeIndex(1, 2), new EdgeIndex(2, 3), new EdgeIndex(3, 0), new EdgeIndex(0, 2) };

            var pieces = CGAPIInteropWrapper.ComputeIntersection(points, lines, new List<PolygonD> { Square(1, 1, 2) });

            // The diagonal splits the platform into two pieces.
            Assert.Equal(2, pieces.Count);
            Assert.Equal(4, pieces.Sum(p => ((PolygonD)p).Area), 9);
            AssertOnTerrain(pieces);
        }

        [Fact]
        public void MeshOverlayTellsWhichElementOfEachMeshCoversAFace()
        {
            // Two 2 m square meshes offset by 1 m: the union is 3 × 2 = 6, the overlap is 2, and
            // each alone is 2.
            ElementCoordinate2D left = SquareMesh(0, 0, 2), right = SquareMesh(1, 0, 2);

            var faces = CGAPIInteropWrapper.MeshOverlay(left, right);

            Assert.Equal(6, faces.Sum(f => f.face.Area), 9);
            Assert.Equal(2, faces.Where(f => f.index1 >= 0 && f.index2 >= 0).Sum(f => f.face.Area), 9);
            // An index of −1 means no element of that mesh covers the face.
            Assert.Equal(2, faces.Where(f => f.index2 == -1).Sum(f => f.face.Area), 9);
            Assert.Equal(2, faces.Where(f => f.index1 == -1).Sum(f => f.face.Area), 9);
            // Each face lies in the triangles that it names.
            Assert.All(faces.Where(f => f.index1 >= 0), f => Assert.True(left.PolygonList()[f.index1].Contains(f.face.Centroid)));
            Assert.All(faces.Where(f => f.index2 >= 0), f => Assert.True(right.PolygonList()[f.index2].Contains(f.face.Centroid)));
        }

        [Fact]
        public void MeshOverlayOfManyMeshesListsTheMeshesOverEachFace()
        {
            // FaceIndexInfo keys are the 0-based numbers of the meshes over the face.
            var faces = CGAPIInteropWrapper.MeshOverlay(new[] { SquareMesh(0, 0, 2), SquareMesh(1, 0, 2) });

            Assert.Equal(6, faces.Sum(f => f.Poly.Area), 9);
            Assert.Equal(2, faces.Where(f => f.FaceIndexInfo.Keys.SequenceEqual(new[] { 0, 1 })).Sum(f => f.Poly.Area), 9);
            Assert.Equal(2, faces.Where(f => f.FaceIndexInfo.Keys.SequenceEqual(new[] { 1 })).Sum(f => f.Poly.Area), 9);
        }

        [Fact]
        public void MeshOverlayWithPolygonsMarksTheFacesUnderEachPolygon()
        {
            // The hole lies wholly inside one triangle, and the face around it still comes out
            // as rings without holes.
            var mesh = SquareMesh(0, 0, 4);

            // The 4 m mesh covers 16, the unit hole 1, so 15 lies outside the polygon.
            var faces = CGAPIInteropWrapper.MeshOverlay(mesh, new List<PolygonD> { Square(2.5, 0.5, 1) });

            Assert.Equal(15, faces.Where(f => f.FaceIndexInfo.Count == 1).Sum(f => f.Poly.Area), 9);
            var under = faces.Where(f => f.FaceIndexInfo.Count == 2).ToList();
            Assert.Equal(1, under.Sum(f => f.Poly.Area), 9);
            // Key 0 holds the mesh element; a polygon's key is its 1-based number.
            Assert.All(under, f => Assert.Equal(new[] { 0, 1 }, f.FaceIndexInfo.Keys));
            Assert.All(under, f => Assert.Equal(0, f.FaceIndexInfo[0]));
        }
    }
}
