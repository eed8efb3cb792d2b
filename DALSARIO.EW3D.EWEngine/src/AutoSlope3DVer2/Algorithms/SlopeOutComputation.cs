/*
 * Builds outward slope surfaces along platform edges and collects them per platform. The platforms
 * are merged into one shared mesh, either by the constructor or by the caller. GenerateSubPlatform
 * then fills the analysis result with per-edge data, turns terrain, platform edges and boundaries
 * into collision constraints, and asks the configured generator for composite planes on edges
 * marked AutoSlope.Yes with Direction.Out. The collision domain turns those planes into layered
 * polygons stored in ResultRaw. Result regroups them by platform and edge line, so
 * GenerateSubPlatform must run before Result is read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DigitalRune.Geometry;
using DigitalRune.Geometry.Meshes;
using DigitalRune.Geometry.Shapes;
using DigitalRune.Mathematics.Algebra;
using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.EWEngine.AdvancedGeometry;
using DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.Algorithms.SlopeOutV2;
using DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.BaseData;
using DALSARIO.EW3D.EWEngine.MeshManipulator;
using DALSARIO.Geometry;
using DALSARIO.GraphAlgorithm;
using DALSARIO.Utilities.DataStructures;
using PolyBoxShape = DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.BaseData.PolyBoxShape;

namespace DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.Algorithms
{
    partial class SlopeOutComputation: ISlopeComputation
    {
        /// <summary>
        /// Factory hooks that GenerateSubPlatform and its helpers reach through _config, which is a
        /// NewConfig here, for the plane generator, the collision domain and the point-line map
        /// given to the platform edge constraints.
        /// </summary>
        internal interface SlopeOutConfig
        {
            ICompositePlaneGenerator CreatePlaneGenerator(
                Dictionary<LineD, AutoSlopeLimitingInfo> slopeDesignProvider,
                Dictionary<LineD, IZValueFinder> terrainZValueFinder, 
                Dictionary<LineD, NewConfig.PlatformZValuesFinder> lineWithZValues,
                Dictionary<LineD, CutFillRatio> lineCutFillDictionary,
                Dictionary<PointD, List<LineD>> pointLineMap,
                BiDictionary<int, LineD> lineIndexReference, 
                Direction direction,
                ICollisionDomain collisionDomain);

            ICollisionDomain CreateCollisionDomain(IEnumerable<IGeometricObject> constraints, bool shouldOffset);
            List<GeometricObjectWithIndex> ProcessConcaveConstraints(List<GeometricObjectWithIndex> concaveConstraints);
            Dictionary<PointD, List<LineD>> GetPlatformLineMap(Dictionary<PointD, List<LineD>> dictionary);
        }
    }

    internal partial class SlopeOutComputation : ISlopeComputation
    {
        public bool ShouldOffset { get; }
        public BoxShapeStruct BoxShapeInfo { get; }
        public PolyHoles SurveyorPointBoundary { get; }
        public List<PolygonD> ZoneBoundary { get; }
        public ITerrainZValueFinder TerrainZValueFinder { get; }

        private readonly PlatformAnalysisResult _platformAnalysisResult;
        


        /// <summary>
        /// Maps each composite plane to its layers, where each layer is a list of 3D polygons;
        /// stays null until GenerateSubPlatform has run.
        /// </summary>
        internal Dictionary<CompositePlane, List<List<Polygon3D>>> ResultRaw { get; private set; }

        private SlopeOutConfig _config = new NewConfig();

        public MergePolyIntoMesh PlatformTopologyInformation { get; }

        public List<List<PointD>> VallyLines { get; private set; }
        public double SnapToPlatformAngleR { get; set; }

        /// <summary>
        /// Resolves each plane's LineIndex through the merged mesh to its original edge, the owning
        /// platform (by PolygonIndex) and the 2D line, then merges layers by position; e.g. a line
        /// already holding 2 layers that receives 3 gets layers 0 and 1 extended and layer 2
        /// appended.
        /// </summary>
        public Dictionary<Platform, PlatformSlopeResult> Result
        {
            get
            {
                var retDict = new Dictionary<Platform, PlatformSlopeResult>();
                foreach (var keyValue in ResultRaw)
                {
                    var lineIndex = keyValue.Key.LineIndex;
                    var edgePropRef = PlatformTopologyInformation.GetOriginalEdgeReference(lineIndex);
                    var platform = _platformAnalysisResult.Platforms[edgePropRef.PolygonIndex];
                    if (!retDict.ContainsKey(platform))
                    {
                        retDict[platform] = new PlatformSlopeResult(platform, new Dictionary<LineD, SlopePerPlatformLineInfo>());
                    }
                    var lineD = PlatformTopologyInformation.FindLine(edgePropRef);
                    var line3D = platform.GetLine(lineD);

                    if (!retDict[platform].LineSlopeInfo.ContainsKey(lineD))
                    {
                        retDict[platform].LineSlopeInfo[lineD] = new SlopePerPlatformLineInfo(line3D, keyValue.Value);
                    }
                    else
                    {
                        var polys = retDict[platform].LineSlopeInfo[lineD].Layers;
                        for (int i = 0; i < keyValue.Value.Count; i++)
                        {
                            if (i >= polys.Count)
                            {
                                polys.Add(keyValue.Value[i]);
                            }
                            else
                            {
                                polys[i].AddRange(keyValue.Value[i]);
                            }
                        }
                    }
                }


                return retDict;
            }
        }
        

        public double RayInterval { get; set; }
        public int MaxRayNumber { get; set; }
        public int MaxSlopeLength { get; set; }

        /// <summary>
        /// Convenience form with no surveyor boundary and no terrain finder; the topology is
        /// computed from the platforms themselves.
        /// </summary>
        public SlopeOutComputation(BoxShapeStruct boxShapeStruct, 
            List<PolygonD> boundaries,
            List<Platform> platform, 
            double rayInterval, 
            int maxRayNumber, 
            int maxSlopeLength,
            bool shouldOffset)
            : this(boxShapeStruct, null, boundaries, null, platform, 
                  ComputeTolography(platform), 
                  rayInterval, 
                  maxRayNumber, 
                  maxSlopeLength, 
                  shouldOffset)
        {
            
        }

        /// <summary>
        /// Each platform's boundary polygon is made counterclockwise before merging; Select keeps
        /// list order, so polygon indices in the mesh match positions in the platforms list.
        /// </summary>
        private static MergePolyIntoMesh ComputeTolography(List<Platform> platforms)
        {
            var meshMerger = new MergePolyIntoMesh(platforms.Select(plat => plat.PolyBound().ReturnCounterClockWise()).ToList());
            meshMerger.Compute();
            return meshMerger;
        }
        /// <summary>
        /// Stores settings only; no computation runs until GenerateSubPlatform. PolygonIndex values
        /// from mergePolyIntoMesh index into platforms, so both must list the platforms in the same
        /// order.
        /// </summary>
        public SlopeOutComputation(
            BoxShapeStruct boxShapeStruct, 
            PolyHoles surveyorBoundary, 
            List<PolygonD> zoneBoundary, 
            ITerrainZValueFinder terrainZValueFinder, 
            List<Platform> platforms,
            MergePolyIntoMesh mergePolyIntoMesh,
            double rayInterval, 
            int maxRayNumber, 
            int maxSlopeLength, 
            bool shouldOffset)
        {
            ShouldOffset = shouldOffset;
            MaxRayNumber = maxRayNumber;
            MaxSlopeLength = maxSlopeLength;
            RayInterval = rayInterval;

            ZoneBoundary = zoneBoundary;
            BoxShapeInfo = boxShapeStruct;
            SurveyorPointBoundary = surveyorBoundary;
            TerrainZValueFinder = terrainZValueFinder;

            PlatformTopologyInformation = mergePolyIntoMesh;
            _platformAnalysisResult = new PlatformAnalysisResult
            {
                Platforms = platforms,
            };
            VallyLines = new List<List<PointD>>();
        }


        /// <summary>
        /// Wraps the polygon together with the box settings in a PolyBoxShape geometric object.
        /// </summary>
        private static IGeometricObject ConvertSurveyorPoints(PolygonD poly, BoxShapeStruct boxShapeStruct)
        {
            return new GeometricObject(new PolyBoxShape(boxShapeStruct, poly));
        }

        /// <summary>
        /// Same wrapping as ConvertSurveyorPoints but as an indexed object of the given mesh type,
        /// with index -1 and an empty index list.
        /// </summary>
        private static GeometricObjectWithIndex ConvertBoundary2(
            PolygonD poly, 
            BoxShapeStruct boxShapeStruct,
            TriangleMeshType meshType)
        {
            return new GeometricObjectWithIndex(new PolyBoxShape(boxShapeStruct, poly), meshType, -1, new List<int>());
        }

        

        

        

        /// <summary>
        /// Lazily yields one vertical wall per edge, spanning MinZ to MaxZ; edges of zero length
        /// are skipped because they would give degenerate triangles.
        /// </summary>
        private static IEnumerable<GeometricObjectWithIndex> ConvertPoly(PolygonD poly, BoxShapeStruct boxShapeStruct, TriangleMeshType meshType, bool isBoundary)
        {
            var polyLines = poly.GetPolyLines();
            foreach (var line in polyLines.Where(l => l.Length > 0))
            {
                var triangleMesh = new TriangleMesh();

                // Vertex order is start-low, end-low, start-high, end-high; the two triangles
                // below cover the quad.
                triangleMesh.Vertices = new List<Vector3F>
                {
                    new Vector3F((float)line.StartPoint.X, (float)line.StartPoint.Y, (float)boxShapeStruct.MinZ),
                    new Vector3F((float)line.EndPoint.X, (float)line.EndPoint.Y, (float)boxShapeStruct.MinZ),
                    new Vector3F((float)line.StartPoint.X, (float)line.StartPoint.Y, (float)boxShapeStruct.MaxZ),
                    new Vector3F((float)line.EndPoint.X, (float)line.EndPoint.Y, (float)boxShapeStruct.MaxZ),
                };
                // The winding is fixed relative to the edge direction, so choosing a
                // counterclockwise or clockwise polygon decides which side the wall faces.
                triangleMesh.Indices = new List<int>{ 0, 3, 2, 0, 1, 3 };
                var triMeshShape = new TriangleMeshShape(triangleMesh);
                // Only boundary walls keep a reference to their source polygon.
                if (isBoundary)
                {
                    yield return new WallGeometricObject(triMeshShape, poly, meshType, -1, new List<int>{}) { Line = line };
                }
                else
                {
                    yield return new WallGeometricObject(triMeshShape, null, meshType, -1, new List<int>()) { Line = line };
                }

            }
        }

        /// <summary>
        /// Order matters: the analysis fields filled here are read by CreateConstraints (outer
        /// lines, line-platform reference, point-line map) and by GetCompPlanes (cut/fill, slope
        /// design, end z values).
        /// </summary>
        public void GenerateSubPlatform()
        {
            _platformAnalysisResult.PlatformEdgeLineZValues = FindLineEndPointZ();
            _platformAnalysisResult.LinePlatformReference = FindLinePlatformReference();
            _platformAnalysisResult.PlatformPointLineMap = GetPointLineMap(PlatformTopologyInformation);
            _platformAnalysisResult.PlatformEdgeCutFills = FindLineCutFillRatio();
            _platformAnalysisResult.DirectedOuterLines = PlatformTopologyInformation.GetOuterLines;
            _platformAnalysisResult.AutoSlopeLimitingInfos = FindLineSlopeDesign();
            
            var concaveConstraints = CreateConstraints().ToList();
            // The domain starts with no planes; the generator needs the domain, so planes are
            // created afterwards and assigned back before GeneratePlanes.
            var collisionDomain = _config.CreateCollisionDomain(concaveConstraints, ShouldOffset);
            var compPlanes = GetCompPlanes(collisionDomain);
            collisionDomain.CompositePlanes = compPlanes;
            collisionDomain.MaxLayer = MaxSlopeLength;
            ResultRaw = collisionDomain.GeneratePlanes();
            List<CompositePlane.VallyLineInfo> vallies = new List<CompositePlane.VallyLineInfo>();
            VallyLines = ConstructAllValleyLine(vallies);
        }

        

        /// <summary>
        /// Each valley with at least two visited points has its two platform line indices mapped to
        /// outer edges and then to owning polygons. Single throws unless exactly one polygon
        /// references each edge. Valleys whose two platforms differ are grouped by unordered index
        /// pair, and each group keeps its longest point list; on a tie the later one wins because
        /// the comparison is strict.
        /// </summary>
        private List<List<PointD>> ConstructAllValleyLine(List<CompositePlane.VallyLineInfo> vallies)
        {
            var valleyLineWithPlatformInfo = new List<VallyLineWithPlatformInfo>();

            for (var index = 0; index < vallies.Count; index++)
            {
                var vallyInfo = vallies[index];
                if (vallyInfo.PastVisitedPoints.Count <= 1) continue;
                var index1 = vallyInfo.PlatformLineIndex[0];
                var index2 = vallyInfo.PlatformLineIndex[1];
                var lineEdge1 = PlatformTopologyInformation.GetOuterEdges[index1];
                var lineEdge2 = PlatformTopologyInformation.GetOuterEdges[index2];
                var platform1Index =
                    PlatformTopologyInformation.EdgePropReference[lineEdge1].Single().PolygonIndex;
                var platform2Index =
                    PlatformTopologyInformation.EdgePropReference[lineEdge2].Single().PolygonIndex;
                
                var pastPoints = vallyInfo.PastVisitedPoints.Select(pt3D => (PointD)pt3D).ToList();
                valleyLineWithPlatformInfo.Add(new VallyLineWithPlatformInfo
                {
                    PastVisitedPoints = pastPoints,
                    PlatformIndex1 = platform1Index,
                    PlatformIndex2 = platform2Index,
                    LineIndexGroup = new PlatformLineIndexGroup(index1, index2),
                });
            }

            return valleyLineWithPlatformInfo
                .Where(vallyInfo => vallyInfo.PlatformIndex1 != vallyInfo.PlatformIndex2)
                .GroupBy(valleyInfo => valleyInfo.LineIndexGroup, new PlatformLineIndexGroupEqualityComparer())
                .Select(grpRes => grpRes.Aggregate((v1, v2) => v1.PastVisitedPoints.Count > v2.PastVisitedPoints.Count ? v1 : v2))
                .Select(vallyLine => vallyLine.PastVisitedPoints)
                .ToList();
        }


        private class VallyLineWithPlatformInfo
        {
            public List<PointD> PastVisitedPoints;
            public int PlatformIndex1;
            public int PlatformIndex2;
            public PlatformLineIndexGroup LineIndexGroup;

        }

        /// <summary>
        /// Pair of platform line indices; order is ignored by
        /// PlatformLineIndexGroupEqualityComparer.
        /// </summary>
        private class PlatformLineIndexGroup
        {
            public int Index1;
            public int Index2;

            public PlatformLineIndexGroup(int index1, int index2)
            {
                Index1 = index1;
                Index2 = index2;
            }

        }

        /// <summary>
        /// (3, 7) equals (7, 3); XOR is symmetric, so both orders hash alike (3 ^ 7 = 4 either
        /// way).
        /// </summary>
        private class PlatformLineIndexGroupEqualityComparer : IEqualityComparer<PlatformLineIndexGroup>
        {
            public bool Equals(PlatformLineIndexGroup x, PlatformLineIndexGroup y)
            {
                if (x.Index1 == y.Index1 && x.Index2 == y.Index2)
                {
                    return true;
                }

                if (x.Index1 == y.Index2 && x.Index2 == y.Index1)
                {
                    return true;
                }

                return false;
            }

            public int GetHashCode(PlatformLineIndexGroup obj)
            {
                return (obj.Index1.GetHashCode() ^ obj.Index2.GetHashCode());
            }
        }
        /// <summary>
        /// For each vertex on outer edges, lists the lines of its connected edges; node Mark
        /// strings are parsed as coordinate ids. Dictionary.Add throws if two vertices resolve to
        /// the same point.
        /// </summary>
        private static Dictionary<PointD, List<LineD>> GetPointLineMap(MergePolyIntoMesh mergePolyIntoMesh)
        {
            Dictionary<PointD, List<LineD>> retDict = new Dictionary<PointD, List<LineD>>();
            foreach (var vertexConnection in mergePolyIntoMesh.VertConnectionWithOuterEdgeOnly)
            {
                var vert1 = mergePolyIntoMesh.CoordinateReference.GetByFirst(vertexConnection.Key);
                var linesList = vertexConnection.Value.Select(edge => new
                    {
                        edge,
                        pt1 = mergePolyIntoMesh.CoordinateReference.GetByFirst(int.Parse(edge.StartNode.Mark)),
                    })
                    .Select(a => new
                    {
                        a.edge,
                        a.pt1,
                        pt2 = mergePolyIntoMesh.CoordinateReference.GetByFirst(int.Parse(a.edge.EndNode.Mark)),
                    })
                    .Select(a => new LineD(a.pt1, a.pt2))
                    .ToList();
                retDict.Add(vert1, linesList);
            }
            return retDict;
        }
        /// <summary>
        /// Covers every merged edge, shared ones included, so an edge between two platforms lists
        /// both.
        /// </summary>
        private Dictionary<LineD, List<Platform>> FindLinePlatformReference()
        {
            Dictionary<LineD, List<Platform>> retDict = new Dictionary<LineD, List<Platform>>();
            foreach (var edgePropRefPair in PlatformTopologyInformation.EdgePropReference)
            {
                var pt1 = PlatformTopologyInformation.CoordinateReference.GetByFirst(int.Parse(edgePropRefPair.Key.StartNode.Mark));
                var pt2 = PlatformTopologyInformation.CoordinateReference.GetByFirst(int.Parse(edgePropRefPair.Key.EndNode.Mark));
                List<Platform> platformRef = new List<Platform>();
                foreach (var edgePropRef in edgePropRefPair.Value)
                {
                    var platform = _platformAnalysisResult.Platforms[edgePropRef.PolygonIndex];
                    platformRef.Add(platform);
                }

                retDict.Add(new LineD(pt1, pt2), platformRef);
            }

            return retDict;
        }
        /// <summary>
        /// Only edges owned by exactly one polygon, the outer edges, get start and end z values
        /// taken from their platform.
        /// </summary>
        private Dictionary<LineD, NewConfig.PlatformZValuesFinder> FindLineEndPointZ()
        {
            var retVal = new Dictionary<LineD, NewConfig.PlatformZValuesFinder>();
            foreach (var edge in PlatformTopologyInformation.EdgePropReference)
            {
                if (edge.Value.Count != 1) continue;

                var pt1 = PlatformTopologyInformation.CoordinateReference.GetByFirst(int.Parse(edge.Key.StartNode.Mark));
                var pt2 = PlatformTopologyInformation.CoordinateReference.GetByFirst(int.Parse(edge.Key.EndNode.Mark));

                var edgePropRef = edge.Value.Single();
                var platform = _platformAnalysisResult.Platforms[edgePropRef.PolygonIndex];
                var platZ1 = platform.GetZ(pt1);
                var platZ2 = platform.GetZ(pt2);
                var strtEndZVal = new NewConfig.PlatformZValuesFinder(platform, new LineD(pt1, pt2), new KeyValuePair<double, double>(platZ1, platZ2));
                retVal.Add(new LineD(pt1, pt2), strtEndZVal);
            }
            return retVal;
        }

        /// <summary>
        /// Uses an undirected comparer, so a later lookup with the line reversed still matches; the
        /// design is read from the owning platform's EdgeSlopeDesign by the same line.
        /// </summary>
        private Dictionary<LineD, AutoSlopeLimitingInfo> FindLineSlopeDesign()
        {
            var retVal = new Dictionary<LineD, AutoSlopeLimitingInfo>(LineUnDirectionEqualityComparer.Create());
            foreach (var edge in PlatformTopologyInformation.EdgePropReference)
            {
                if (edge.Value.Count != 1) continue;
                
                var pt1 = PlatformTopologyInformation.CoordinateReference.GetByFirst(edge.Key.StartNode.Index);
                var pt2 = PlatformTopologyInformation.CoordinateReference.GetByFirst(edge.Key.EndNode.Index);
                var edgePropRef = edge.Value.Single();
                var lineD = new LineD(pt1, pt2); 
                var slopeDesign = _platformAnalysisResult.Platforms[edgePropRef.PolygonIndex].EdgeSlopeDesign[lineD];
                retVal.Add(lineD, slopeDesign);
            }
            return retVal;
        }
        /// <summary>
        /// Same outer-edge filter and undirected keys as FindLineSlopeDesign, reading the owning
        /// platform's CutFillRatioDic.
        /// </summary>
        private Dictionary<LineD, CutFillRatio> FindLineCutFillRatio()
        {
            var retVal = new Dictionary<LineD, CutFillRatio>(LineUnDirectionEqualityComparer.Create());
            foreach (var edge in PlatformTopologyInformation.EdgePropReference)
            {
                if (edge.Value.Count != 1) continue;

                var pt1 = PlatformTopologyInformation.CoordinateReference.GetByFirst(edge.Key.StartNode.Index);
                var pt2 = PlatformTopologyInformation.CoordinateReference.GetByFirst(edge.Key.EndNode.Index);
                var edgePropRef = edge.Value.Single();
                var lineD = new LineD(pt1, pt2);
                var cutfillRatio = _platformAnalysisResult.Platforms[edgePropRef.PolygonIndex].CutFillRatioDic[lineD];

                retVal.Add(new LineD(pt1, pt2), cutfillRatio);
            }
            return retVal;
        }

        /// <summary>
        /// Builds constraints from the directed outer lines and platform references; the point-line
        /// map first passes through the config hook.
        /// </summary>
        private IEnumerable<GeometricObjectWithIndex> ConstructPlatformOuterEdgesConstraint()
        {
            var concaveConstraintCreator = new ConstructPlatformBoundaryConstraint(BoxShapeInfo, _platformAnalysisResult.DirectedOuterLines, _platformAnalysisResult.LinePlatformReference, _config.GetPlatformLineMap(_platformAnalysisResult.PlatformPointLineMap));
            return concaveConstraintCreator.ConstructConstraints();
        }

        

        /// <summary>
        /// Adds, in order, the terrain mesh if one exists, the platform edge constraints, surveyor
        /// walls (counterclockwise exterior, clockwise holes) as terrain, and zone boundary walls.
        /// </summary>
        private List<GeometricObjectWithIndex> CreateConstraints()
        {
            List<GeometricObjectWithIndex> concaveConstraints = new List<GeometricObjectWithIndex>();
            if (TerrainZValueFinder != null)
            {
                var terrainObjWithIndex = TerrainZValueFinder.TriangleMeshGeoObject;
                concaveConstraints.Add(terrainObjWithIndex);
            }
            concaveConstraints.AddRange(ConstructPlatformOuterEdgesConstraint());
            if (SurveyorPointBoundary != null)
            {
                concaveConstraints.AddRange(ConvertPoly(SurveyorPointBoundary.Exterior.ReturnCounterClockWise(), BoxShapeInfo, TriangleMeshType.Terrain, false));
                concaveConstraints.AddRange(SurveyorPointBoundary.Interiors.SelectMany(i => ConvertPoly(i.ReturnClockWise(), BoxShapeInfo, TriangleMeshType.Terrain, false)));
            }

            // Each zone is added in both orientations, so walls face both sides of the boundary.
            concaveConstraints.AddRange(ZoneBoundary.SelectMany(zone => ConvertPoly(zone.ReturnCounterClockWise(), BoxShapeInfo, TriangleMeshType.Boundary, true)));
            concaveConstraints.AddRange(ZoneBoundary.SelectMany(zone => ConvertPoly(zone.ReturnClockWise(), BoxShapeInfo, TriangleMeshType.Boundary, true)));


            return concaveConstraints;
        }

        /// <summary>
        /// Keeps only accepted lines found in lineList, along with their index; unmatched lines are
        /// dropped, and an empty result makes GetCompPlanes stop early.
        /// </summary>
        private static BiDictionary<int, LineD> FilterExistingDict(BiDictionary<int, LineD> lineList, List<LineD> acceptedList)
        {
            BiDictionary<int, LineD> retDict = new BiDictionary<int, LineD>();
            foreach(var retLine in acceptedList)
            {
                int indc;
                if(lineList.TryGetBySecond(retLine,out indc))
                {
                    retDict.Add(indc, retLine);
                }
            }
            return retDict;
        }

        /// <summary>
        /// Passed to the generator's Generate call; false in this class.
        /// </summary>
        protected virtual bool SlopeSamePlaneAtPtEnd { get { return false; } }
        /// <summary>
        /// Every line maps to the same terrain finder, or to null when none was given.
        /// </summary>
        private Dictionary<LineD, IZValueFinder> ConstructZValueFinderHandler(BiDictionary<int, LineD> lines)
        {
            return lines.ToDictionary(
                (l1) => l1.Value,
                (l1) => 
                {
                    if (TerrainZValueFinder == null) return null;

                    return (IZValueFinder)TerrainZValueFinder;
                });
        }

        /// <summary>
        /// Selects edges whose cut/fill settings ask for an outward auto slope, restricted to lines
        /// that appear in the directed outer line map.
        /// </summary>
        private List<CompositePlane> GetCompPlanes(ICollisionDomain collisionDomain)
        {
            var givenCutandFill = 
                _platformAnalysisResult
                .PlatformEdgeCutFills.Where(
                    edgeInfo => edgeInfo.Value.AutoSlope == DALSARIO.EW3D.EWData.AutoSlope.Yes && 
                    edgeInfo.Value.SlopeDirection == DALSARIO.EW3D.EWData.Direction.Out)
                .Select(keyValue => keyValue.Key).ToList();

            var filteredDict = FilterExistingDict(_platformAnalysisResult.DirectedOuterLines, givenCutandFill);

            // With no eligible edge, the generator is never created, so CreatePlaneGenerator never
            // sees an empty terrain dictionary.
            if (!filteredDict.Any())
                return new List<CompositePlane>();


            var zvalueFinderHandler = ConstructZValueFinderHandler(filteredDict);
            var generator = _config.CreatePlaneGenerator(
                _platformAnalysisResult.AutoSlopeLimitingInfos, 
                zvalueFinderHandler,
                _platformAnalysisResult.PlatformEdgeLineZValues, 
                _platformAnalysisResult.PlatformEdgeCutFills, 
                _platformAnalysisResult.PlatformPointLineMap, 
                PlatformTopologyInformation.GetOuterLines, 
                DALSARIO.EW3D.EWData.Direction.Out, 
                collisionDomain);
            // Half the box size, e.g. BoxSize 2 gives an offset of 1.
            generator.OffsetDistance =  BoxShapeInfo.BoxSize / 2;
            return generator.Generate(
                filteredDict, 
                RayInterval, 
                MaxRayNumber,
                SlopeSamePlaneAtPtEnd);
        }
        
    }
}
