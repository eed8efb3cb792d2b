/*
 * Cuts hole polygons out of a triangulated 3D terrain and retriangulates what remains. The terrain
 * is either supplied or built from surveyor points. The holes come from platform boundaries or
 * from a polygon list, and both are fixed at construction. GenSurface resolves overlaps among the
 * holes and merges them into one 2D mesh. It overlays that mesh with the terrain's 2D projection
 * and lifts each kept face to 3D from its terrain triangle. It then triangulates those faces
 * through ConstructMeshCDT3DProjected2D into a single mesh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.EW3D.EWEngine.AdvancedGeometry;
using DALSARIO.Utilities.Extension;
using DALSARIO.CGAPINet;
using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.EWEngine.Calc;
using DALSARIO.EW3D.EWEngine.Interpolation;
using DALSARIO.EW3D.EWEngine.MeshManipulator;
using DALSARIO.Geometry;
using DigitalRune;

namespace DALSARIO.EW3D.EWEngine.Controller
{
	public class XORTerrainGeneration : ITerrainGeneration
	{
       

        private readonly ElementCoordinate3D _elementCoordinate3D;
        /// <summary>
        /// Builds the terrain mesh from surveyor points first and then chains to the platform
        /// constructor. GetCoordinate3D has to be static because it runs in the constructor
        /// initializer, before the instance exists.
        /// </summary>
        public XORTerrainGeneration(List<Point3D> surveyorPoints, List<IPlatform> platforms, 
            ZoneCutFill.CalculationMethod calculationMethod,
            InterpolationParams interpolationTechniques, int maxSurveyorPoints, int gridStep)
            : this(platforms, GetCoordinate3D(maxSurveyorPoints, interpolationTechniques, gridStep, calculationMethod, surveyorPoints))
        {
           
        }

        /// <summary>
        /// Runs once, before the first instance is created or a static member is used, so the
        /// DigitalRune licence is registered before any geometry call in this class.
        /// </summary>
        static XORTerrainGeneration()
        {
            Licensing.AddSerialNumber("YOUR-DIGITALRUNE-SERIAL-NUMBER");
        }
        public XORTerrainGeneration(List<IPlatform> platforms, ElementCoordinate3D elementCoordinate3D)
        {
            _elementCoordinate3D = elementCoordinate3D;
            // Each platform boundary becomes one hole polygon. Distinct drops repeated boundary
            // points but keeps the order of their first occurrences.
            Holes = platforms.Select(pl => new PolygonD(pl.PolyBound().Distinct().ToList()))
		            .ToList();
		}



        public XORTerrainGeneration(IEnumerable<PolygonD> holes, ElementCoordinate3D elementCoordinate3D)
        {
            _elementCoordinate3D = elementCoordinate3D;
            Holes = holes.ToList();
        }

        /// <summary>
        /// Flattens every group produced by NonOverlappingPolygons into one list, so callers see
        /// only the polygons and not which group each came from.
        /// </summary>
        private static List<PolygonD> OverlapResolver(IEnumerable<PolygonD>holes)
        {
            var generate = new NonOverlappingPolygons(holes);
            var holeList = new List<PolygonD>();
            foreach (var group in generate.Generate())
            {
                holeList.AddRange(group.Value);
            }
            return holeList;
        }

        /// <summary>
        /// Uses the library's current Geometry.Epsilon value as the tolerance for triangulation.
        /// </summary>
        public List<ElementCoordinate3D> GenSurface()
        {
            return GenSurface(Geometry.Epsilon.Value);
        }

        List<Polygon3D> WallGroup()
        {
            throw new NotFiniteNumberException();
        }
        

        /// <summary>
        /// Fallback for when the plane cannot give a Z at a point. It returns the Z of the first
        /// triangle vertex whose X and Y both equal the point exactly; for example, a point equal
        /// to Pt2 in X and Y gets Pt2.Z. Any other point gets NaN.
        /// </summary>
        private static double GetZOnPlane2(Plane3D plane, PointD pt)
        {
            if (plane.Pt1.X == pt.X)
            {
                if (plane.Pt1.Y == pt.Y)
                    return plane.Pt1.Z;
            }

            if (plane.Pt2.X == pt.X)
            {
                if (plane.Pt2.Y == pt.Y)
                    return plane.Pt2.Z;
            }

            if (plane.Pt3.X == pt.X)
            {
                if (plane.Pt3.Y == pt.Y)
                    return plane.Pt3.Z;
            }

            return Double.NaN;
        }

        private List<ElementCoordinate3D> GenSurface2(double epsilon)
        {
            // With no holes there is nothing to cut, so the original terrain mesh is returned as
            // the only element.
            if (Holes.Count == 0)
            {
                return _elementCoordinate3D.Yield().ToList();
            }

            var overlapElementCoordinate = OverlapResolver(Holes);

            // The overlap-free holes are merged into a single mesh network, which is the first
            // operand of the overlay below.
            var polygons = new MergePolyIntoMesh(overlapElementCoordinate);
            polygons.Compute();

            var testFace = polygons.MeshNetwork;
            var listOfPolyGons = new List<Polygon3D>();
            foreach (var overlayFace in CGAPIInteropWrapper.MeshOverlay(testFace, (ElementCoordinate2D)_elementCoordinate3D))
            {
                // Only overlay faces whose first index is -1 and whose second index names a
                // terrain triangle are kept. All other faces are dropped.
                if (overlayFace.index1 == -1 && overlayFace.index2 != -1)
                {
                    Plane3D plane = _elementCoordinate3D.GetTriangle(overlayFace.index2);
                    Polygon3D holePoly = new Polygon3D();

                    for (int i = 0; i <= overlayFace.face.PCount - 1; i++)
                    {
                        // Each face vertex takes its height from the plane of the terrain triangle
                        // it was matched to. If that gives NaN, an exact vertex match is tried. If
                        // that also fails, NaN is stored in the point.
                        double z = plane.GetZ(overlayFace.face[i]);
                        if (double.IsNaN(z))
                            z = GetZOnPlane2(plane, overlayFace.face[i]);

                        holePoly.PtList.Add(new Point3D(overlayFace.face[i].X, overlayFace.face[i].Y, z));
                    }
                    listOfPolyGons.Add(holePoly);
                }
            }

            // Zero-area faces produced by the overlay are removed before triangulation. The result
            // is always wrapped as a one-element list.
            var newElementCoordinate3D =
                ConstructMesh2(listOfPolyGons.Where(a => a.Area() > 0.0).ToList(), epsilon);

            return new List<ElementCoordinate3D>() { newElementCoordinate3D};
        }

        public List<ElementCoordinate3D> GenSurface(double epsilon)
        {
            return GenSurface2(epsilon);
        }

        /// <summary>
        /// Triangulates all kept faces together into one mesh, using the epsilon as the tolerance.
        /// </summary>
        private static ElementCoordinate3D ConstructMesh2(List<Polygon3D> allPolies, double epsilon)
        {
            ConstructMeshCDT3DProjected2D meshho = new ConstructMeshCDT3DProjected2D(allPolies);
            meshho.Compute(epsilon);

            return meshho.ElementCoord;
        }

        /// <summary>
        /// Splits each hole at its self-intersections under a temporary epsilon of 1e-20, sanitizes
        /// the pieces and orients them counter-clockwise. It then unions them and collects the
        /// interiors of the results. After trimming, interiors smaller than 10000 in area are
        /// discarded, and the remaining ones are intersected with the given mesh edges; only pieces
        /// with positive area are returned.
        /// </summary>
        private List<Polygon3D> GetHoleTerrain2(List<Point3D> coordinates, List<EdgeIndex> allLines)
        {
            var terrains = CGAPIInteropWrapper.PolygonUnion(Holes
                    .SelectMany(pol => Epsilon.WithValue(1e-20, () => pol.SplitOnSelfIntersections(false).ToList()))
                    .SelectMany(pol => pol.Sanitize()).Select(pol => pol.ReturnCounterClockWise()).ToList())
                .SelectMany(terrain => terrain.Interiors).ToList();
            foreach (var item in terrains)
            {
                item.Trim();
            }
            terrains = terrains.Where(terrain => terrain.Area >= 10000d).ToList();

            return CGAPIInteropWrapper.ComputeIntersection(coordinates, allLines, terrains).Where(pol => pol.Area() > 0).ToList();
        }

        private void CheckforPoint(List<Polygon3D> poly)
        {
            foreach (var allTerrainPoly in poly)
            {
                ((PolygonD)allTerrainPoly).Contains(new PointD(-873984d, -1470869));
            }
        }

        private void FindZValue(List<Plane3D> plane3Ds)
        {
            plane3Ds.SelectMany(pl => pl.PointList).Where(pt => pt.Z > 5807d && pt.Z < 5808d).ToList();
        }

        private void FindZValue(List<Polygon3D> plane3Ds)
        {
            plane3Ds.SelectMany(pl => pl.PtList).Where(pt => pt.Z > 5807d && pt.Z < 5808d).ToList();
        }

        private void CheckForOuterEdges(ElementCoordinate3D elementCoordinate3D)
        {
            var meshAuxilary = new MeshAuxilaryMethod(elementCoordinate3D);
            meshAuxilary.FindEdges();
            meshAuxilary.FindOuterEdgeIndex().Select(line =>
                new Line3D(elementCoordinate3D.Coordinates[line.e1], elementCoordinate3D.Coordinates[line.e2]))
                .Where(line => (line.StartPoint.Z > 5859d && line.StartPoint.Z < 5860d) ||
                               (line.EndPoint.Z > 5859d && line.EndPoint.Z < 5860d))
                .Where(line => (line.StartPoint.X > 155835d && line.StartPoint.X < 155836d) ||
                               (line.EndPoint.X > 155835d && line.EndPoint.X < 155836d)).ToList();
        }

        

        #region private
        /// <summary>
        /// Grid step and interpolation are applied only for NormalMeshMethod. Any other calculation
        /// method leaves the generator's own settings in place.
        /// </summary>
        private static ElementCoordinate3D GetCoordinate3D(int maxSurveyorPoints, InterpolationParams interpolationTechnique,
            int gridStep, ZoneCutFill.CalculationMethod calculationMethod, List<Point3D> surveyorPoints)
        {
            var generator = new ElementCoordinateCompute(surveyorPoints, calculationMethod, maxSurveyorPoints, false);
            if (calculationMethod == ZoneCutFill.CalculationMethod.NormalMeshMethod)
            {
                generator.GridStep = gridStep;
                generator.InterpolationTech = interpolationTechnique;
            }

            return generator.GenerateTriangulation();
        }
        #endregion

        public IMeshMethod MeshMethod { get; private set; }
        public ZoneCutFill.CalculationMethod CalcMethod { get; private set; }
        public InterpolationParams InterpolationTechnique { get; private set; }
        /// <summary>
        /// Set only by the constructors. Each polygon is treated as a region to be removed from the
        /// terrain in GenSurface2.
        /// </summary>
        public List<PolygonD> Holes { get; private set; }
        public int GridStep { get; set; }
    }
}
