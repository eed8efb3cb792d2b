/*
 * Builds a soil-layer surface under the terrain from borehole data in two chained background
 * calculations. SoilInfoProfileCompute adds generated boreholes on the terrain boundary and
 * triangulates all borehole positions into a 2D profile mesh. SoilLayerOverlayMeshCompute overlays
 * that mesh on the terrain mesh and lowers each overlay vertex by the interpolated depth of the
 * first soil layer. The overlay compute starts only once both the profile result and the terrain
 * mesh are available, and it must copy the profile's borehole list and mesh into its own state
 * before calculating. SoilProfileGenerator owns both computes and republishes the overlay's
 * availability and result.
 */
using System;
using DALSARIO.CGAPINet;
using DALSARIO.Geometry;
using DALSARIO.EW3D.Data;
using DALSARIO.EW3D.Data.Entities;
using DALSARIO.EW3D.EWEngine;
using DALSARIO.EW3D.EWEngine.AdvancedGeometry;
using DALSARIO.MiTS.Common.Data.Async;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using DALSARIO.EW3D.Data.Parameters;
using DALSARIO.EW3D.EWEngine.MeshManipulator;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.EW3D.EWEngine.Controller;

namespace DALSARIO.EW3D.Engine.Inquiry
{
    /// <summary>
    /// Front object for soil inquiries; its result mesh, 2D profile finder and point queries are
    /// all read from OverlayMeshCompute.
    /// </summary>
    public class SoilProfileGenerator : ObservableObject
    {
        public SoilLayerOverlayMeshCompute OverlayMeshCompute { get; }

        public SoilProfileGenerator(CurrentTerrainMeshContainer soilSurfaceContainer, Soils soils, Material material, Data.Parameters.Design.TerrainGeneration terrainGeneration, BackgroundTasksManager manager)
        {
            var soilInfoProfileCompute = new SoilInfoProfileCompute(soilSurfaceContainer, soils, material, terrainGeneration, manager);
            OverlayMeshCompute = new SoilLayerOverlayMeshCompute(soilSurfaceContainer, soilInfoProfileCompute, manager);
            OverlayMeshCompute.PropertyChanged += OnCalcChanged;
        }

        public bool IsValueAvailable => OverlayMeshCompute.IsValueAvailable;
        public ElementCoordZValueFinder SoilProfileMesh2D => OverlayMeshCompute.SoilProfileMesh2D;
        /// <summary>
        /// Holds the last overlay result, or null while the overlay has no value; it is set only
        /// from OnCalcChanged.
        /// </summary>
        public ElementCoordinate3D Mesh { get => Get<ElementCoordinate3D>(); private set => Set(value); }

        public List<(string mark, double depth)> FindSoilInformation(PointD pt)
        {
            return OverlayMeshCompute.FindSoilInformation(pt);
        }

        private void OnCalcChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Mesh is assigned before IsValueAvailable is re-raised, so listeners reacting to
            // availability already see the matching Mesh.
            if (e.PropertyName == nameof(OverlayMeshCompute.IsValueAvailable))
            {
                Mesh = OverlayMeshCompute.IsValueAvailable
                    ? OverlayMeshCompute.GetValue()
                    : null;
                RaisePropertyChanged(nameof(IsValueAvailable));
            }
            if (e.PropertyName == nameof(OverlayMeshCompute.SoilProfileMesh2D))
            {
                RaisePropertyChanged(nameof(SoilProfileMesh2D));
            }
        }
        /// <summary>
        /// Computes the 3D soil surface: the terrain mesh overlaid with the soil profile
        /// triangulation, with every vertex placed at terrain height minus the first layer depth.
        /// </summary>
        public class SoilLayerOverlayMeshCompute : AsyncCalculation<ElementCoordinate3D>
        {
            private ElementCoordinate3D SoilProfileMesh => SoilProfileMesh2D?.ElementMesh;

            private SoilInfoProfileCompute SoilLayerProfileCompute { get; }

            private CurrentTerrainMeshContainer SoilSurfaceContainer { get; }
            public ElementCoordZValueFinder SoilProfileMesh2D
            {
                get => Get<ElementCoordZValueFinder>();
                private set => Set(value);
            }

            /// <summary>
            /// Boreholes, real and generated, at the vertices of SoilProfileMesh2D; both are
            /// replaced together in OnMyPropertyChanged and read together by FindSoilProfileDepth.
            /// </summary>
            private List<BoreHoleInfo> BoreHoleList { get; set; }

            public SoilLayerOverlayMeshCompute(
                CurrentTerrainMeshContainer soilSurfaceContainer,
                SoilInfoProfileCompute soilInfoProfileCompute,
                BackgroundTasksManager manager) : base("Soil Overlay Mesh generation", manager)
            {
                SoilSurfaceContainer = soilSurfaceContainer;
                SoilLayerProfileCompute = soilInfoProfileCompute;
                RaisePropertyChanged(nameof(SoilSurfaceContainer));
                RaisePropertyChanged(nameof(SoilLayerProfileCompute));
            }

            protected override void OnMyPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
            {
                base.OnMyPropertyChanged(sender, args);

                // SoilProfileAvailable carries Delegator attributes on the profile's
                // IsValueAvailable and the container's MeshData, and this branch runs when it is
                // reported as changed.
                if (args.PropertyName == nameof(SoilProfileAvailable))
                {
                    if (SoilLayerProfileCompute.IsValueAvailable)
                    {
                        var soilInfo = SoilLayerProfileCompute.GetValue();
                        // A null profile result leaves the previous BoreHoleList and
                        // SoilProfileMesh2D in place.
                        if (soilInfo != null)
                        {
                            BoreHoleList = soilInfo.Item1;
                            SoilProfileMesh2D = new ElementCoordZValueFinder(soilInfo.Item2);
                        }
                    }
                    else
                    {
                        BoreHoleList = null;
                        SoilProfileMesh2D = null;
                    }
                    // The state above is set first because Calculate reads SoilProfileMesh2D and
                    // BoreHoleList through FindSoilProfileDepth; when either input is missing, no
                    // recalculation is queued.
                    if (SoilProfileAvailable)
                    {
                        UpdateValueAsync();
                    }
                }
            }

            public List<(string mark, double depth)> FindSoilInformation(PointD pt)
            {
                // Until a profile has been taken over, queries get an empty list.
                if (SoilProfileMesh2D == null)
                {
                    return new List<(string mark, double depth)>();
                }
                return FindSoilProfileDepth(SoilProfileMesh2D, pt);
            }

            [Delegator("SoilLayerProfileCompute", nameof(SoilLayerProfileCompute.IsValueAvailable))]
            [Delegator("SoilSurfaceContainer", nameof(SoilSurfaceContainer.MeshData))]
            private bool SoilProfileAvailable => SoilLayerProfileCompute.IsValueAvailable && SoilSurfaceContainer.Mesh?.IsValueAvailable == true;

            private static double Tolerance => 1e-20;

            /// <summary>
            /// Returns an empty mesh when the profile has no result; otherwise overlays terrain and
            /// profile in 2D, keeps faces that have a source in both meshes, rebuilds them into one
            /// element mesh and gives each vertex a height.
            /// </summary>
            protected override ElementCoordinate3D Calculate(CalculationContext context)
            {
                var soilInfo = SoilLayerProfileCompute.GetValue();
                if (soilInfo == null)
                {
                    return new ElementCoordinate3D()
                    {
                        Coordinates = new List<Point3D>(),
                        Elements = new List<Element>()
                    };
                }
                var faceInfos = DALSARIO.CGAPINet.CGAPIInteropWrapper.MeshOverlay((ElementCoordinate2D)SoilSurfaceContainer.MeshData, (ElementCoordinate2D)soilInfo.Item2);
                List<PolygonD> overlayFaces = new List<PolygonD>();
                foreach (var faceInfo in faceInfos)
                {
                    // An index of -1 on either side means the face has no source face in that
                    // mesh, so only regions covered by both terrain and profile remain.
                    if (faceInfo.index2 == -1 || faceInfo.index1 == -1)
                    {
                        continue;
                    }
                    overlayFaces.AddRange(PolygonSanitizer.Sanitize(faceInfo.face));
                }

                // Builds one element mesh from the sanitized polygons; its Coordinates receive
                // heights below and its Elements are returned as they are.
                var mergePolyIntoMesh = new MergePolyIntoMesh(overlayFaces);
                mergePolyIntoMesh.Compute();
                var surfaceZFinder = SoilSurfaceContainer.ZValueFinder;
                List<Point3D> coordinates = new List<Point3D>();
                foreach (PointD pointD in mergePolyIntoMesh.MeshNetwork.Coordinates)
                {
                    var profileList = FindSoilProfileDepth(SoilProfileMesh2D, pointD);
                    var z = surfaceZFinder.FindZ(pointD);
                    // When no profile triangle contains the point, the depth list is empty and
                    // FirstOrDefault yields depth 0, so the vertex stays on the terrain; terrain z
                    // 12.5 with a first-layer depth of 2.0 gives z 10.5.
                    coordinates.Add(new Point3D(pointD, z - profileList.FirstOrDefault().depth));
                }
                
                return new ElementCoordinate3D()
                {
                    Elements = mergePolyIntoMesh.MeshNetwork.Elements,
                    Coordinates = coordinates
                };
            }

            /// <summary>
            /// Interpolates every soil layer's depth at pt linearly over the profile triangle
            /// containing it; layers are matched by index across the triangle's three boreholes,
            /// and each result takes the mark of the first borehole.
            /// </summary>
            private List<(string mark, double depth)> FindSoilProfileDepth(ElementCoordZValueFinder soilProfileZFinder, PointD pt)
            {
                if (SoilProfileMesh == null)
                {
                    return new List<(string mark, double depth)>();
                }
                // Only the triangle index is used; -1 means pt lies in no profile triangle.
                soilProfileZFinder.FindZ(pt, out int index);
                if (index == -1)
                {
                    return new List<(string mark, double depth)>();
                }
                var profileElement = SoilProfileMesh.Elements[index];
                // Single requires each triangle vertex to match exactly one borehole within
                // Epsilon, which holds when BoreHoleList and SoilProfileMesh2D come from the same
                // profile result.
                var boreHole1 = BoreHoleList.Single(bh => PointD.Equals(bh.Position, SoilProfileMesh2D.ElementMesh.Coordinates[profileElement[0]].ToPointD(), Epsilon.Value));
                var boreHole2 = BoreHoleList.Single(bh => PointD.Equals(bh.Position, SoilProfileMesh2D.ElementMesh.Coordinates[profileElement[1]].ToPointD(), Epsilon.Value));
                var boreHole3 = BoreHoleList.Single(bh => PointD.Equals(bh.Position, SoilProfileMesh2D.ElementMesh.Coordinates[profileElement[2]].ToPointD(), Epsilon.Value));

                // Only layers present in all three boreholes are interpolated: with 4, 3 and 5
                // layers, the first 3 are returned.
                var layerCount = new List<BoreHoleInfo>() { boreHole1, boreHole2, boreHole3 }.Min(bh => bh.SoilComposition.Count);

                List<(string mark, double depth)> interpolatedDepths = new List<(string mark, double depth)>();

                for (int i = 0; i < layerCount; i++)
                {
                    // The plane passes through each borehole's position at that layer's depth;
                    // with depths 2, 3 and 4 at the three vertices, a pt at the triangle's
                    // centroid gets depth 3.
                    var plane = new Plane3D(
                        new Point3D(boreHole1.Position, boreHole1.SoilComposition[i].Depth),
                        new Point3D(boreHole2.Position, boreHole2.SoilComposition[i].Depth),
                        new Point3D(boreHole3.Position, boreHole3.SoilComposition[i].Depth));
                    interpolatedDepths.Add((boreHole1.SoilComposition[i].Mark, plane.GetZ(pt)));
                }

                return interpolatedDepths;
            }
        }

        /// <summary>
        /// Produces the borehole list and its 2D triangulation used as the soil profile,
        /// recalculated when the terrain mesh data, the boreholes or the far-field material
        /// settings change.
        /// </summary>
        public class SoilInfoProfileCompute : AsyncCalculation<Tuple<List<BoreHoleInfo>, ElementCoordinate3D>>
        {
            /// <summary>
            /// Type for boreholes generated on the terrain boundary, as opposed to those taken from
            /// Soils.
            /// </summary>
            private class DummyBoreHole : BoreHoleInfo 
            { 
                public DummyBoreHole() : base() 
                {
                }
            }

            private readonly CurrentTerrainMeshContainer _meshContainer;
            private readonly Data.Parameters.Design.TerrainGeneration _terrainGeneration;
            /// <summary>
            /// MeshData last seen by OnResetRequired, kept to skip recalculation when the same mesh
            /// data is reported again.
            /// </summary>
            private DALSARIO.CGAPINet.ElementCoordinate3D _prevMesh;

            private Material Material { get; }
            private Soils Soils { get; }

            /// <summary>
            /// These monitor properties always return null; they only carry Delegator attributes,
            /// and a change reported under their names starts a recalculation in
            /// OnMyPropertyChanged.
            /// </summary>
            [Delegator(nameof(Soils), nameof(Soils.BoreHoleInfos), "**items**", "")]
            private object SoilMonitor => null;

            [Delegator(nameof(Material), nameof(Material.SoilProfileInterpolation))]
            [Delegator(nameof(Material), nameof(Material.FarFieldSoilLayer), "**items**", "")]
            private object FarFieldMonitor => null;

            public SoilInfoProfileCompute(
                CurrentTerrainMeshContainer container,
                Soils soils,
                Material material,
                Data.Parameters.Design.TerrainGeneration terrainGeneration,
                BackgroundTasksManager manager) : base("Soil Profile generation", manager)
            {
                _meshContainer = container;
                Material = material;
                RaisePropertyChanged(nameof(Material));
                _terrainGeneration = terrainGeneration;
                Soils = soils;
                RaisePropertyChanged(nameof(Soils));
                // Subscribes through the weak-event manager, filtered to MeshData changes of the
                // terrain container.
                PropertyChangedEventManager.AddHandler(container, OnResetRequired, nameof(CurrentTerrainMeshContainer.MeshData));
            }

            private void OnResetRequired(object sender, System.ComponentModel.PropertyChangedEventArgs e)
            {
                if (e.PropertyName == nameof(CurrentTerrainMeshContainer.MeshData))
                {
                    var mesh = _meshContainer.Mesh;
                    // Skips work when the terrain is available and MeshData equals the previous
                    // value; otherwise the new MeshData is remembered and the profile is rebuilt.
                    if (mesh?.IsValueAvailable == true && _meshContainer.MeshData == _prevMesh)
                    {
                        return;
                    }
                    _prevMesh = _meshContainer.MeshData;
                }
                UpdateValueAsync();
            }

            protected override void OnMyPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
            {
                base.OnMyPropertyChanged(sender, args);

                if (args.PropertyName == nameof(SoilMonitor) || args.PropertyName == nameof(FarFieldMonitor))
                {
                    UpdateValueAsync();
                }
            }

            /// <summary>
            /// Returns the convex hull of the borehole positions as a polygon, together with the
            /// index in Soils.BoreHoleInfos of each hull point, in hull order.
            /// </summary>
            private (List<int>, PolygonD) ConvexHullPoint()
            {
                var boreHoleInfos = CGAPIInteropWrapper.ConvexHull(Soils.BoreHoleInfos.Select(bh => bh.Position), out _);
                List<int> indexHoleList = new List<int>();
                foreach (var point in boreHoleInfos)
                {
                    for (int i = 0; i < Soils.BoreHoleInfos.Count; i++)
                    {
                        // Hull points are mapped back by exact position equality to the first
                        // borehole at that position; a hull point with no exact match contributes
                        // no index.
                        if (Soils.BoreHoleInfos[i].Position == point)
                        {
                            indexHoleList.Add(i);
                            break;
                        }
                    }
                }
                return (indexHoleList, new PolygonD(boreHoleInfos));
            }

            /// <summary>
            /// Returns null without a terrain or terrain bounds; with fewer than three boreholes,
            /// or any borehole outside the terrain boundary, returns the boreholes with an empty
            /// mesh; otherwise adds generated boreholes on the boundary around the hull and
            /// triangulates all positions.
            /// </summary>
            protected override Tuple<List<BoreHoleInfo>, ElementCoordinate3D> Calculate(CalculationContext context)
            {
                var meshContainer = _meshContainer.Mesh;
                if (meshContainer == null || !meshContainer.TryGetValue(out Terrain terrain))
                {
                    return null;
                }
                if (terrain.Bounds == null)
                {
                    return null;
                }
                var surveyorPointBoundary = terrain.Bounds.Exterior;
                if (Soils.BoreHoleInfos.Count < 3 || !Soils.BoreHoleInfos.All(bh => surveyorPointBoundary.Contains(bh.Position)))
                {
                    return new Tuple<List<BoreHoleInfo>, ElementCoordinate3D>(Soils.BoreHoleInfos.ToList(), new ElementCoordinate3D()
                    {
                        Elements = new List<Element>(),
                        Coordinates = new List<Point3D>()
                    });
                }
                var profileInterpolation = Material.SoilProfileInterpolation;
                var farfieldSoil = Material.FarFieldSoilLayer;

                var boreHoleInfos = ConvexHullPoint();
                // Positions equal within Epsilon collapse to one entry; generated boreholes are
                // added before the real ones, so a real borehole at a position already taken is
                // not added.
                HashSet<BoreHoleInfo> listBh = new HashSet<BoreHoleInfo>(new BoreHoleEqualityComparer());


                for (int i = 0; i < boreHoleInfos.Item1.Count; i++)
                {
                    var indexBh1 = boreHoleInfos.Item1[i];
                    // The modulo closes the hull: with 4 hull points, i = 3 pairs the last point
                    // with the first.
                    var indexBh2 = boreHoleInfos.Item1[(i + 1) % boreHoleInfos.Item1.Count];
                    var boreHole1 = Soils.BoreHoleInfos[indexBh1];
                    var boreHole2 = Soils.BoreHoleInfos[indexBh2];
                    var boreHoleLine = new LineD(boreHole1.Position, boreHole2.Position);

                    // Each hull edge yields three boundary boreholes: along a perpendicular from
                    // its start, along a perpendicular from its end, and from its end along the
                    // sum of the edge's and the end perpendicular's unit vectors.
                    var line1 = new LineD(boreHoleLine.StartPoint, boreHoleLine.GetPerpPoint(10, 0));
                    var dummy1 = CreateDummyBH(boreHole1, line1, surveyorPointBoundary, farfieldSoil, profileInterpolation, boreHole1.Mark + ", " + boreHole2.Mark + ", 1");
                    listBh.Add(dummy1);

                    var line2 = new LineD(boreHoleLine.EndPoint, boreHoleLine.GetPerpPoint(10, 1));
                    var dummyBh2 = CreateDummyBH(boreHole2, line2, surveyorPointBoundary, farfieldSoil, profileInterpolation, boreHole1.Mark + ", " + boreHole2.Mark + ", 2");
                    listBh.Add(dummyBh2);

                    var slangLine = LineD.Create(boreHoleLine.EndPoint, boreHoleLine.UnitVector() + line2.UnitVector());
                    var dummyBh3 = CreateDummyBH(boreHole2, slangLine, surveyorPointBoundary, farfieldSoil, profileInterpolation, boreHole2.Mark + ", slanted");
                    listBh.Add(dummyBh3);
                }

                foreach (var bh in Soils.BoreHoleInfos)
                {
                    listBh.Add(bh);
                }

                // The returned list and the triangulation are built from the same set of
                // positions, which FindSoilProfileDepth relies on when matching triangle vertices
                // to boreholes.
                ElementCoordinateCompute elementCoordinateCompute = new ElementCoordinateCompute(
                    listBh.Select(bh => (Point3D)bh.Position).ToList(), 
                    EWEngine.Calc.ZoneCutFill.CalculationMethod.TIN, 
                    _terrainGeneration.MaxSurveyPoint,
                    true); 
                return new Tuple<List<BoreHoleInfo>, ElementCoordinate3D>(listBh.ToList(), elementCoordinateCompute.GenerateTriangulation());
            }

            /// <summary>
            /// Places a generated borehole where bhPerpLine meets the terrain boundary and gives it
            /// the source borehole's layers under AutoInterpolation, otherwise the far-field
            /// layers.
            /// </summary>
            private static DummyBoreHole CreateDummyBH(BoreHoleInfo boreHole, LineD bhPerpLine, PolygonD surveyorPointBoundary, ObservableCollectionEx<SoilInfo> farfieldSoil, SoilProfileInterpolation profileInterpolation, string mark)
            {
                List<PointD> intersectPoints = surveyorPointBoundary.Intersect(bhPerpLine, IntersectionType.OnFirstLine);
                // The sorter orders intersections by decreasing position on the line, so First
                // takes the one furthest along it.
                intersectPoints.Sort(new PointListLineSorter(bhPerpLine));
                var layerInfo = profileInterpolation == SoilProfileInterpolation.AutoInterpolation ? boreHole.SoilComposition : farfieldSoil;

                DummyBoreHole dummy = new DummyBoreHole()
                {
                    Mark = mark,
                    Position = intersectPoints.First()
                };
                dummy.SoilComposition.AddRange(layerInfo);
                return dummy;
            }

            /// <summary>
            /// Treats boreholes as equal when their positions match within Epsilon, regardless of
            /// mark or layers.
            /// </summary>
            private class BoreHoleEqualityComparer : IEqualityComparer<BoreHoleInfo>
            {
                public bool Equals(BoreHoleInfo x, BoreHoleInfo y)
                {
                    return PointD.Equals(x.Position, y.Position, Epsilon.Value);
                }

                public int GetHashCode(BoreHoleInfo obj)
                {
                    // A constant hash puts every point into one bucket, so points that are equal
                    // within Epsilon are always compared and merged.
                    return 0;
                }
            }

            /// <summary>
            /// Orders points by their mapped position on the reference line, descending: a point at
            /// position 5 comes before one at 2.
            /// </summary>
            private class PointListLineSorter : IComparer<PointD>
            {
                private LineD _referenceLine;

                public PointListLineSorter(LineD referenceLine)
                {
                    _referenceLine = referenceLine;
                }

                public int Compare(PointD x, PointD y)
                {
                    double xPosLinePoint = _referenceLine.MapPointToLinePos(x);
                    double yPosLinePoint = _referenceLine.MapPointToLinePos(y);

                    if (xPosLinePoint < yPosLinePoint)
                    {
                        return 1;
                    }

                    if (yPosLinePoint < xPosLinePoint)
                    {
                        return -1;
                    }
                    return 0;
                }
            }
        }
    }
}
