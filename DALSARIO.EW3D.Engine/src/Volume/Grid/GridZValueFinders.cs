/*
 * Prepares the two height lookups for grid volumes. Initialize loads the project's base and
 * comparison surfaces from the mesh pool and must run before BaseFinder or ComparisonFinder are
 * read, since both stay null until then. The comparison is either a terrain mesh or, for the
 * surface name Platform, a finder over the snapped platforms. That platform finder indexes
 * platforms and sub-platforms with positive plan area in a quadtree. For each point it takes a
 * containing entity of lowest rank and asks its pavement-offset platform for Z, returning NaN
 * where nothing contains the point.
 */
using DALSARIO.EW3D.Data;
using DALSARIO.EW3D.Data.Volume;
using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.EWEngine.AdvancedGeometry;
using DALSARIO.EW3D.Engine.Entities;
using DALSARIO.EW3D.Engine.Inquiry;
using DALSARIO.Geometry;
using DALSARIO.Geometry.DataStructure.Trees.Quad;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Async;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.EW3D.Engine.Volume.Grid
{
    public class GridZValueFinders
    {
        readonly TerrainMeshPool _meshPool;
        readonly SnapRoundDataCalc _snapPlatform;
        readonly SoilProfileGenerator _soilProfileGenerator;
        readonly Data.Parameters.CutFillVolume _cutFillVolume;

        public EarthworksZValueFinder BaseFinder { get; private set; }
        public IZValueFinder ComparisonFinder { get; private set; }

        IEW3DProject Project => _snapPlatform.Proj;

        public GridZValueFinders(SnapRoundDataCalc snapPlatform, TerrainMeshPool meshes, SoilProfileGenerator soilProfileGenerator, Data.Parameters.CutFillVolume cutFill)
        {
            _snapPlatform = snapPlatform;
            _meshPool = meshes;
            _soilProfileGenerator = soilProfileGenerator;
            _cutFillVolume = cutFill;
        }

        public void Initialize(CalculationContext context)
        {
            context.Description = "Initializing base surface...";
            var meshPool = _meshPool;
            var baseTerrain = meshPool.GetMesh(Project.Surfaces.BaseSurface).GetValue(context);

            context.Description = "Initializing comparison surface...";
            // The literal name Platform selects platform-based heights; any other name is looked
            // up as a mesh in the pool.
            if (Project.Surfaces.ComparisonSurface == "Platform")
            {
                ComparisonFinder = new PlatformSlopeZValueFinder(_snapPlatform.GetValue());
            }
            else
            {
                var mesh = meshPool.GetMesh(Project.Surfaces.ComparisonSurface);
                ComparisonFinder = new ElementCoordZValueFinder(mesh.GetValue(context).Mesh);
            }

            // The base finder is built from the base mesh together with ComparisonFinder, the
            // topsoil removal area, the project boundaries and the soil profile generator, so it
            // depends on ComparisonFinder having been set just above.
            BaseFinder = new EarthworksZValueFinder(new ElementCoordZValueFinder(baseTerrain.Mesh),
                ComparisonFinder, _cutFillVolume.TopSoilRemovalArea, Project.Boundaries, _soilProfileGenerator);
        }
    }


    public class PlatformSlopeZValueFinder : IZValueFinder
    {
        private QuadTree<PlatformQuadObject> _tree;

        public PlatformSlopeZValueFinder(Dictionary<EWData.Platform, List<EWData.SubPlatform2>> platforms)
        {
            _tree = new QuadTree<PlatformQuadObject>(new Tuple<double, double>(1, 1), 10);
            // Sub-platforms are gathered before platforms. Entities whose bounding polygon area is
            // not greater than zero stay out of the tree, so FindZ never picks them.
            foreach (var p in platforms.Values.SelectMany(v => v).Concat<EWData.IPlatform>(platforms.Keys).Where(p => p.PolyBound().Area > 0))
            {
                _tree.Insert(new PlatformQuadObject(p));
            }
        }

        /// <summary>
        /// Platform instances rank 1 and every other IPlatform ranks 0, and FindZ takes a
        /// lowest-ranked candidate.
        /// </summary>
        private static int GetRanking(EWData.IPlatform platform)
        {
            if(platform is EWData.Platform)
            {
                return 1;
            }

            return 0;
        }

        private class PlatformQuadObject : IQuadObject
        {
            public EWData.IPlatform Entity { get; }

            public ImmutablePolygonD PolyBounds { get; }

            public PlatformQuadObject(EWData.IPlatform entity)
            {
                Entity = entity;
                PolyBounds = new ImmutablePolygonD(Entity.PolyBound());
            }

            public RectangleD Bounds
            {
                get
                {
                    var ret = PolyBounds.RectBound();

                    // A point-sized bound is widened by Inflate(0.1, 0.1) so the quadtree gets a
                    // rectangle with extent.
                    if (ret.Width == 0 && ret.Height == 0)
                        ret.Inflate(0.1, 0.1);

                    return ret;
                }
            }

            /// <summary>
            /// Subscriptions are discarded and the event is never raised, so the tree keeps the
            /// bounds each object had when it was inserted.
            /// </summary>
            public event EventHandler BoundsChanged
            {
                add { }
                remove { }
            }
        }

        private class PlatformZSorter : IComparer<PlatformQuadObject>
        {
            public int Compare(PlatformQuadObject x, PlatformQuadObject y)
            {
                var ix = GetRanking(x.Entity);
                var iy = GetRanking(y.Entity);
                // Orders by rank, ascending. List.Sort is not stable, so among several containing
                // entities of the same rank, which one comes first is not fixed.
                return ix - iy;
            }
        }

        public double FindZ(PointD pt)
        {
            // Queries a box reaching 0.01 each way around the point. The quadtree matches on
            // bounding rectangles, so candidates are then kept only if their polygon really
            // contains the point.
            var eps = new PointD(0.01, 0.01);
            var bounds = new RectangleD(pt - eps, pt + eps);
            var query = _tree.Query(bounds);

            List<PlatformQuadObject> pqos = new List<PlatformQuadObject>();
            foreach (var pqo in query)
            {
                if (pqo.PolyBounds.Contains(pt))
                    pqos.Add(pqo);
            }

            if (pqos.Count == 0)
            {
                // NaN means no platform covers the point, and GridCalculation then falls back to
                // the stripped ground level.
                return double.NaN;
            }

            pqos.Sort(new PlatformZSorter());
            var first = pqos.First();
            var pp = first.Entity.PavementOffsetPlatform();
            return pp.GetZ(pt);
        }

        public List<double> FindZ(List<PointD> pointList)
        {
            return pointList.Select(FindZ).ToList();
        }

        public List<double> FindZ(params PointD[] pointDs)
        {
            return FindZ(pointDs.ToList());
        }

        /// <summary>
        /// This overload throws on every call, so callers must use the other FindZ overloads.
        /// </summary>
        public double FindZ(PointD pt, out int triangleIndex)
        {
            throw new NotSupportedException();
        }
    }
}
