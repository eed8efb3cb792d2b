using System;
using System.Runtime.InteropServices;

using DALSARIO.Geometry;

namespace DALSARIO.CGAPINet
{
    /// <summary>
    /// Holds fixed values for third-party components. Kept apart from the interop class so they can
    /// be changed without touching any native signature.
    /// </summary>
    static class ThirdPartyConstants
    {
        public const string EyeshotSerialNumber = "EYESHOT-SERIAL-NUMBER-PLACEHOLDER";
    }

    /// <summary>
    /// Interface with the unmanaged code
    /// </summary>
    static class CGAPIInterop
    {
        /// <summary>
        /// This function is called to initialize the parameters of the alpha shapes, the values of the alpha levels and compute
        /// the alpha shape of the set of points at the minimum alpha level
        /// </summary>
        /// <param name="surveyorPts">3D points in space. Z coordinate is only used if the 3d alpha shape is being computed</param>
        /// <param name="alphaShapeMode">Alpha shape mode</param>
        /// <param name="alphaShapeCg">Output alpha shape cg structure</param>
        /// <param name="meshCg">Output mesh information</param>
        /// <param name="alphaLevels">Input alpha-level values at which the alpha shape needs to be computed</param>
        /// <returns>Minimum alpha shape value</returns>
        [DllImport("DALSARIO.CGAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern double AlphaShapes_Init(
            [In] ref PointCgList surveyorPts,
            AlphaShapeMode alphaShapeMode,
            [In] ref AlphaShapeCg alphaShapeCg,
            [In] ref FaceCgList meshCg,
            [In] ref DoubleCgList alphaLevels);

        /// <summary>
        /// Compute the alpha shape at a given alpha level
        /// </summary>
        /// <param name="alphaShapeCg">Alpha shape cg structure</param>
        /// <param name="alphaLevel">Alpha level value</param>
        /// <returns>Classification result (whether points are interior, exterior or regular)</returns>
        [DllImport("DALSARIO.CGAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern AlphaShapeClassificationTypeCgList AlphaShapes_ComputeAlpha(
            [In] ref AlphaShapeCg alphaShapeCg,
            double alphaLevel);

        /// <summary>
        /// Compute the alpha shape at a given alpha level
        /// This function will compute the alpha shape at an alpha value without recomputing the delaunay triangulation that is potentially O(n) time.
        /// </summary>
        /// <param name="alphaShapeCg">Alpha shape cg structure</param>
        /// <param name="alphaIndex">Index of the level as given by the index of the input alpha level values</param>
        /// <returns>Classification result (whether points are interior, exterior or regular)</returns>
        [DllImport("DALSARIO.CGAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern AlphaShapeClassificationTypeCgList AlphaShapes_ComputeAlpha2(
            [In] ref AlphaShapeCg alphaShapeCg,
            int alphaIndex);

        /// <summary>
        /// Free up the allocated memory for the given alpha shape cg structure
        /// </summary>
        /// <param name="alphaShapeCg">Alpha shape cg structure</param>
        [DllImport("DALSARIO.CGAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void AlphaShapes_Dispose(
            [In] ref AlphaShapeCg alphaShapeCg);


        /// <summary>
        /// Function to cluster points
        /// </summary>
        /// <param name="surveyorPoints">Input points</param>
        /// <param name="gridSize">Grid input parameter</param>
        /// <returns>Cluster points</returns>
        [DllImport("DALSARIO.CGAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern PointCg3DList ClusterPointOperation(
            [In] ref PointCg3DList surveyorPoints,
            double gridSize);

        /// <summary>
        /// Initialize the count carrier structure.
        /// </summary>
        /// <returns>Count carrier structure</returns>
        [DllImport("DALSARIO.CGAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern CountCarrier InitCount();

        /// <summary>
        /// Serialize increase the count
        /// </summary>
        /// <param name="countCarrier">Input count structure</param>
        [DllImport("DALSARIO.CGAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void IncreaseCount([In] ref CountCarrier countCarrier);

        /// <summary>
        /// Clear out the count carrier structure. It also resets all the allocated memories
        /// </summary>
        /// <param name="countCarrier">Input count structure</param>
        [DllImport("DALSARIO.CGAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void DisposeCount([In] ref CountCarrier countCarrier);

        /// <summary>
        /// Function to compute the difference between a polygon and a list of polygons
        /// </summary>
        /// <param name="masterPoly">Input master polygon</param>
        /// <param name="minusPolies">List of polygons</param>
        /// <returns>List of output polygons</returns>
        [DllImport("DALSARIO.CGAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern PolyHoleCgList BatchDifference(
            [In] ref PolyHoleCg masterPoly,
            [In] ref PolyHoleCgList minusPolies);

        /// <summary>
        /// Function to compute any resulting polygons from boundary points, boundary edges and holes
        /// Note that the snap rounding algorithm is using a default hotpixel size of precision.
        /// </summary>
        /// <param name="boundaryPts">Vertices in the input boundary</param>
        /// <param name="edgeIndexList">Edges in the input boundary</param>
        /// <param name="holes">Polygons representing the holes in the final output</param>
        /// <returns>Polygons representing inside of boundary removing any areas that are inside of a polygon in holes</returns>
        [DllImport("DALSARIO.CGAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern PolyHoleCgList ComputeXOR2D(
            [In] ref PointCgList boundaryPts,
            [In] ref EdgeIndexList edgeIndexList,
            [In] ref FaceCgList holes);

        /// <summary>
        /// Function to perform Delaunay Triangulation
        /// </summary>
        /// <param name="surveyorPoints">Input points</param>
        /// <param name="gridSize">Grid input parameter</param>
        [DllImport("DALSARIO.CGAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern FaceCg3DList DelaunayTriangulation(
              [In] ref PointCg3DList surveyorPoints,
              double gridSize);

        /// <summary>
        /// Function to perform snap rounding of given array of segments
        /// </summary>
        /// <param name="snapRoundingOption">Parameter for random or lexicographic</param>
        /// <param name="edgeList">Guven list of edges</param>
        /// <returns>Snap rounded edge list</returns>
        [DllImport("DALSARIO.CGAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern PolylineCgList SnapRoundSegments(
            SnapRoundingOption snapRoundingOption,
            [In] ref EdgeCgList edgeList);

        /// <summary>
        /// Free memory from face list
        /// </summary>
        /// <param name="faceCgList">Input face list</param>
        [DllImport("DALSARIO.CGAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void FreeFace3D(
            [In] ref FaceCg3DList faceCgList);

        /// <summary>
        /// Free memory from point list
        /// </summary>
        /// <param name="surveyorPoints">Points</param>
        [DllImport("DALSARIO.CGAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void FreePoint3DList(
            [In] ref PointCg3DList surveyorPoints);

        /// <summary>
        /// Function to empose a polygon on a terrain represnted by points and compute the overlay
        /// </summary>
        /// <param name="surveyorPoints">Given mesh points</param>
        /// <param name="platformFace">Platform</param>
        /// <param name="gridSize">Grid size</param>
        /// <returns>Output overlay polygons</returns>
        [DllImport("DALSARIO.CGAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern FaceCg3DList ComputeOverlay(
            [In] ref PointCg3DList surveyorPoints,
            [In] ref FaceCg platformFace,
            double gridSize);

        /// <summary>
        /// Function to perform polygon self triangulation on an array of polygons
        /// </summary>
        /// <param name="faceCgList">Array of polygons</param>
        /// <returns>One array of triangles</returns>
        [DllImport("DALSARIO.CGAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern FaceCgList MeshPolygonCDT(
            [In] ref FaceCgList faceCgList);

        /// <summary>
        /// Compute set operation given an array of polygons and a planar mesh and a given polygon operation
        /// </summary>
        /// <param name="givenMeshPoints">Vertices of the mesh</param>
        /// <param name="edgeCgList">Edge connectivity of the mesh</param>
        /// <param name="platforms">Array of polygons</param>
        /// <param name="polyOp">Operation for polygons: Intersection, Difference, XOR</param>
        /// <returns>Output polygons</returns>
        [DllImport("DALSARIO.CGAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern FaceCg3DList ComputePolySetOpArr(
            [In] ref PointCg3DList givenMeshPoints,
            [In] ref EdgeIndexList edgeCgList,
            [In] ref FaceCgList platforms,
            PolyOp polyOp);

        /// <summary>
        /// Function to compute the union of faces
        /// </summary>
        /// <param name="givenMeshPoints">Points in the mesh</param>
        /// <param name="edgeCgList">Edge connectivity of points</param>
        /// <param name="platforms">Array of polygons</param>
        /// <returns>Faces in the mesh that are union of platforms</returns>
        [DllImport("DALSARIO.CGAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern FaceCg3DList ComputeXOR(
            [In] ref PointCg3DList givenMeshPoints,
            [In] ref EdgeIndexList edgeCgList,
            [In] ref FaceCgList platforms);

        /// <summary>
        /// Function to compute the intersection of faces
        /// </summary>
        /// <param name="givenMeshPoints">All the point that form the faces</param>
        /// <param name="edgeCgList">Edge peers that mark the edges of the faces</param>
        /// <param name="platforms">Array of polygons</param>
        /// <returns>Faces that lie within the intersection of platform</returns>
        [DllImport("DALSARIO.CGAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern FaceCg3DList ComputeIntersection(
            [In] ref PointCg3DList givenMeshPoints,
            [In] ref EdgeIndexList edgeCgList,
            [In] ref FaceCgList platforms);

        /// <summary>
        /// Function to perform sweepline operation and generate the overlay polygons
        /// </summary>
        /// <param name="surveyorPoints">Points</param>
        /// <param name="platforms">Input platform polygons</param>
        /// <param name="gridSize">Grid size</param>
        /// <returns>Information about overlay faces</returns>
        [DllImport("DALSARIO.CGAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern FaceCg3DJaggedList ComputeOverlay2(
            [In] ref PointCg3DList surveyorPoints,
            [In] ref FaceCgList platforms,
            double gridSize);

        /// <summary>
        /// Function to compute the overlay for a given mesh
        /// </summary>
        /// <param name="givenMeshPoints">Points in a given mesh</param>
        /// <param name="edgeCgList">Edge peers marking the edges of the faces</param>
        /// <param name="platforms">Platform polygons on the mesh</param>
        /// <returns>Information about the overlay faces</returns>
        [DllImport("DALSARIO.CGAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern FaceCg3DJaggedList ComputeOverlayMesh(
            [In] ref PointCg3DList givenMeshPoints,
            [In] ref EdgeIndexList edgeCgList,
            [In] ref FaceCgList platforms);

        /// <summary>
        /// Free memory from face list
        /// </summary>
        /// <param name="faceCgList">Input face list</param>
        [DllImport("DALSARIO.CGAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void FreeFace(
            [In] ref FaceCgList faceCgList);

        /// <summary>
        /// Free memory from polyline list
        /// </summary>
        /// <param name="polylineCgList">Input polyline</param>
        [DllImport("DALSARIO.CGAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void FreePolylineList(
            [In] ref PolylineCgList polylineCgList);

        /// <summary>
        /// Free memory associated with array of polygons
        /// </summary>
        /// <param name="polyHoleCgList">Input array of polygons</param>
        [DllImport("DALSARIO.CGAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void FreePolyHolesList(
            [In] ref PolyHoleCgList polyHoleCgList);

        /// <summary>
        /// Free memory associated with array of polygons
        /// </summary>
        /// <param name="polyHoleCgList">Input array of polygons</param>
        [DllImport("DALSARIO.CGAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void FreePolyHolesList(
            [In] ref PolyHoleCgList3D polyHoleCgList);

        /// <summary>
        /// Replaces EM_OutPoly_ComputeMeshOverlay
        /// Function to compute face overlay given a master mesh for setting up the base bounding. and another mesh for overlay 
        /// </summary>
        /// <param name="meshCg1">Mesh 1</param>
        /// <param name="meshCg2">Mesh 2</param>
        /// <returns>Face list and associated information</returns>
        [DllImport("DALSARIO.CGAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern FaceCgInfoList ComputeMeshOverlay(
            MeshCg meshCg1 ,MeshCg meshCg2
            );

        /// <summary>
        /// Free memory from face list
        /// </summary>
        /// <param name="faceCg3DJaggedList">Input jagged face list</param>
        [DllImport("DALSARIO.CGAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void FreeFaceJagged3D(
            [In] ref FaceCg3DJaggedList faceCg3DJaggedList);

        /// <summary>
        /// Free memory from edge list
        /// </summary>
        /// <param name="edgeCgList">Input edge list</param>
        [DllImport("DALSARIO.CGAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void FreeEdge(
            [In] ref EdgeCgList edgeCgList);

        /// <summary>
        /// Free memory from doubles list
        /// </summary>
        /// <param name="doubleCgList">Input doubles list</param>
        [DllImport("DALSARIO.CGAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void FreeDoubleList(
            [In] ref DoubleCgList doubleCgList);

        /// <summary>
        /// Free memory from keyvalue pair list
        /// </summary>
        /// <param name="keyPairList">Input key value pair list</param>
        [DllImport("DALSARIO.CGAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void FreeKeyValuePairCgList(
            [In] ref KeyValuePairCgList keyPairList);

        /// <summary>
        /// Free memory from face overlay info structure
        /// </summary>
        /// <param name="keyPairList">Face overlay info structure</param>
        [DllImport("DALSARIO.CGAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void FreeFaceOverlayInfo(
            [In] ref FaceOverlayInfo keyPairList);

        /// <summary>
        /// Free memory from face overlay info structure
        /// </summary>
        /// <param name="faceOverlayInfo">Face overlay info structure</param>
        [DllImport("DALSARIO.CGAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void FreeFaceOverlayInfo2(
            [In] ref FaceOverlayInfo2 faceOverlayInfo);

        /// <summary>
        /// Free memory from meshcg structure
        /// </summary>
        /// <param name="polylineCgList">MeshCg structure</param>
        [DllImport("DALSARIO.CGAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void FreeMeshCg(
            [In] ref MeshCg polylineCgList);

        /// <summary>
        /// Free memory from point list
        /// </summary>
        /// <param name="points">Point list to be cleared</param>
        [DllImport("DALSARIO.CGAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void FreePointList([In] ref PointCgList points);

        /// <summary>
        /// Free memory from element list
        /// </summary>
        /// <param name="list">Element list to be cleared</param>
        [DllImport("DALSARIO.CGAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void FreeElementCgList([In] ref ElementCgList list);

        /// <summary>
        /// Function to free poly hole cg list
        /// </summary>
        /// <param name="list">poly hole cg list to be cleared</param>
        [DllImport("DALSARIO.CGAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void FreePolyHoleCgList([In] ref PolyHoleCgList list);

        /// <summary>
        /// Compute the set intersection of a list of faces.
        /// </summary>
        /// <param name="faceCgList">Input polylines</param>
        /// <returns>Key value pairs representing set of polylines for which the key polyline is a subset of the value</returns>
        [DllImport("DALSARIO.CGAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern KeyValuePairCgList PolygonBatchIntersectionTest(
            [In] ref FaceCgList faceCgList);

        /// <summary>
        /// Function to perform Snap rounding and generate faces
        /// </summary>
        /// <param name="snapRoundingOption">Snap rounding setting</param>
        /// <param name="edgeList">Edges</param>
        [DllImport("DALSARIO.CGAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern FaceCgList FaceGeneration(
            SnapRoundingOption snapRoundingOption,
            [In] ref EdgeCgList edgeList);

        /// <summary>
        /// Same edge-list input as FaceGeneration, but with no snap rounding option. The result is
        /// a FaceCgList, so it is released with FreeFace like the other face lists.
        /// </summary>
        [DllImport("DALSARIO.CGAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern FaceCgList FaceGeneration2([In] ref EdgeCgList edgeList);

        /// <summary>
        /// Dummy face generation code for testing
        /// </summary>
        /// <param name="snapRoundingOption">Snap rounding setting</param>
        [DllImport("DALSARIO.CGAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void FaceGenerationDummy(
            SnapRoundingOption snapRoundingOption);
        
        /// <summary>
        /// General polygon union operation
        /// </summary>
        /// <param name="polyInput">Input polylines</param>
        /// <param name="polyOutput">Output union of polylines as polygons</param>
        [DllImport("DALSARIO.CGAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void PolygonUnion(
            [In] ref PolylineCgList polyInput,
            ref PolyHoleCgList polyOutput);

        /// <summary>
        /// Function to compute any boolen operation between two polygons
        /// </summary>
        /// <param name="polyInput1">Polygon 1</param>
        /// <param name="polyInput2">Polygon 2</param>
        /// <param name="polyOp">Polygon operation: Intersection, Difference, XOR</param>
        /// <param name="polyHoleCgList">Output pollygons after the boolen operation</param>
        [DllImport("DALSARIO.CGAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void PolyBoolOp(
            [In] ref PolyHoleCg polyInput1,
            [In] ref PolyHoleCg polyInput2,
            PolyOp polyOp,
            ref PolyHoleCgList polyHoleCgList);

        /// <summary>
        /// Function to compute boolen operation bewteen a given 3D polygon and another set of 3D polygons
        /// </summary>
        /// <param name="polyInput1">Polygon 1</param>
        /// <param name="polyInput2">Polygon 2</param>
        /// <param name="polyOp">Polygon operation: Intersection, Difference, XOR</param>
        /// <param name="polyHoleCgList">Output pollygons after the boolen operation</param>
        [DllImport("DALSARIO.CGAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void PolyBoolOp(
            [In] ref PolyHoleCg3D polyInput1, 
            [In] ref PolyHoleCg3D polyInput2,
            PolyOp polyOp, 
            ref PolyHoleCgList3D polyHoleCgList);

        /// <summary>
        /// Function to compute minimum bounding rectangle of a given polygon
        /// </summary>
        /// <param name="polygon">Polyline in consideration</param>
        /// <returns>Output convex mininum bounding rectangle polyline</returns>
        [DllImport("DALSARIO.CGAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern PolylineCg MinimumAreaBoundingBox(
            [In] ref PolylineCg polygon);

        /// <summary>
        /// Mesh overlay of a non planar mesh on a planar mesh
        /// </summary>
        /// <param name="mesh1">Consideration Mesh</param>
        /// <param name="mesh2">Potential overlay mesh</param>
        /// <returns>Structure that contains a jagged array of faces along with a corresponding array that tells what element each face belongs to</returns>
        [DllImport("DALSARIO.CGAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern FaceOverlayInfo MeshOverlayComputation(
            [In] ref MeshCg mesh1,
            [In] ref MeshCg mesh2);

        /// <summary>
        /// Mesh overlay of a non planar meshes on a planar mesh
        /// </summary>
        /// <param name="meshList">Consideration Meshlist</param>
        /// <returns>Structure that contains a jagged array of faces along with a corresponding array that tells what element each face belongs to containing index</returns>
        [DllImport("DALSARIO.CGAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern FaceOverlayInfo2 MeshOverlayCompute(
            [In] ref MeshCgList meshList);

        /// <summary>
        /// Mesh overlay of a polygons using Mesh overlay
        /// </summary>
        /// <param name="mesh">Input mesh</param>
        /// <param name="polygons">Polygons list</param>
        /// <returns>Structure that contains a jagged array of faces along with a corresponding array that tells what element each face belongs to</returns>
        [DllImport("DALSARIO.CGAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern FaceOverlayInfo2 MeshOverlayComputeWithPolygons(
            [In] ref MeshCg mesh,
            [In] ref PolylineCgList polygons);

        /// <summary>
        /// Function to get polygon faces
        /// </summary>
        /// <param name="polygons">Input polygons</param>
        /// <returns>Face overlay information</returns>
        [DllImport("DALSARIO.CGAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern FaceOverlayInfo2 GetPolygonFaces(
            [In] ref PolylineCgList polygons);

        /// <summary>
        /// Compute optimal convex approximation of a given polygons
        /// </summary>
        /// <param name="polygons">Input polygon for convex approximation</param>
        /// <returns>Convex approximation information</returns>
        [DllImport("DALSARIO.CGAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern PolygonPartitionList GetOptimalConvexApproximation(
            [In] ref PolylineCgList polygons);

        /// <summary>
        /// Free polygon partition list
        /// </summary>
        /// <param name="polygonPartitionList">Input polygon partition list</param>
        [DllImport("DALSARIO.CGAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void FreePolygonPartitionList(
            [In] ref PolygonPartitionList polygonPartitionList);

        /// <summary>
        /// Retrieve all group of non-overlapping polygons from a given list of polygons
        /// </summary>
        /// <param name="polygons">Input polygons</param>
        /// <returns>Key value pair list where each key is a polygon which is not overlapping with any polygons in the value</returns>
        [DllImport("DALSARIO.CGAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern KeyValuePairCgList GetNonOverlappingPolygonGroups(
            [In] ref PolylineCgList polygons);

        /// <summary>
        /// Solve a given linear program
        /// </summary>
        /// <param name="f">Input coefficient for objective function</param>
        /// <param name="eqMatrix">Matrix of equality constraints</param>
        /// <param name="eqVector">Vector on RHS of equality constraints</param>
        /// <param name="ineqMatrix">Matrix of inequality constraints</param>
        /// <param name="ineqVector">Vector on RHS of inequality constraints</param>
        /// <param name="lower">Array of lower bound values</param>
        /// <param name="upper">Array of upper bound values</param>
        /// <returns>Output feasibility result, optimal values for decision variables and objective function value</returns>
        [DllImport("DALSARIO.CGAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern LinearProgOutput LinearProgramSolve(
            [In] ref DoubleCgList f,
            [In] ref DoubleCgMatrix eqMatrix,
            [In] ref DoubleCgList eqVector,
            [In] ref DoubleCgMatrix ineqMatrix,
            [In] ref DoubleCgList ineqVector,
            [In] ref DoubleCgList lower,
            [In] ref DoubleCgList upper);

        /// <summary>
        /// Function to generate a surface using EGG explicit data structures exclusively
        /// </summary>
        /// <param name="gridStep">Grid Size</param>
        /// <param name="polyHole">Polygon on which surface should be located</param>
        /// <returns>Mesh Cg</returns>
        [DllImport("DALSARIO.CGAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern MeshCg GenPolyWithOpening(
            double gridStep,
            [In] ref PolyHoleCg polyHole);

        /// <summary>
        /// Function to generate surface conditioned on points provided
        /// </summary>
        /// <param name="gridStep">Grid Size</param>
        /// <param name="data">Points that should be reproduced exact</param>
        /// <param name="tech"> Type of interpolation</param>
        /// <returns>Mesh Cg</returns>
        [DllImport("DALSARIO.CGAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern MeshCg Gen3DSurface(
            double gridStep,
            [In] ref PointCg3DList data,
            InterpolationTechnique tech);

        /// <summary>
        /// Function to generate surface on a polygon conditioned on points provided
        /// </summary>
        /// <param name="gridStep">Grid Size</param>
        /// <param name="data">Data points that should be reproduced exact</param>
        /// <param name="polyHole">Polygon on which surface is generated</param>
        /// <param name="tech"> Type of interpolation</param>
        /// <returns>Mesh Cg</returns>
        [DllImport("DALSARIO.CGAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern MeshCg Gen3DSurfaceWithOpening(
           double gridStep,
           [In] ref PointCg3DList data,
           [In] ref PolyHoleCg polyHole,
           InterpolationTechnique tech);

        /// <summary>
        /// Function to interpolate surface conditioned on points provided
        /// </summary>
        /// <param name="data">Data points that should be reproduced exact</param>
        /// <param name="tech"> Type of interpolation</param>
        /// <param name="query">Surface query points</param>
        /// <returns>Double Cg</returns>
        [DllImport("DALSARIO.CGAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern DoubleCgList Interpolate(
           [In] ref PointCg3DList data,
           InterpolationTechnique tech,
           [In] ref PointCgList query);

        /// <summary>
        /// Function to generate convex hull
        /// </summary>
        /// <param name="data">Input points</param>
        /// <returns>Cg element list</returns>
        [DllImport("DALSARIO.CGAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern ElementCgList ConvexHull(
            [In] ref PointCg3DList data,
            out double volume);

        /// <summary>
        /// Function to generate convex hull for 2D points
        /// </summary>
        /// <param name="data">Input points</param>
        /// <returns>Cg element list</returns>
        [DllImport("DALSARIO.CGAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern PointCgList ConvexHullD(
            [In] ref PointCgList data,
            out double area);

        /// <summary>
        /// Function to clip polygon along a line
        /// </summary>
        /// <param name="poly">Polygon input</param>
        /// <param name="line">Line</param>
        /// <param name="leftSide">Boolean determining left side or right side gets output</param>
        /// <returns>Polygons</returns>
        [DllImport("DALSARIO.CGAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern PolyHoleCgList ClipPolygon(
              [In] ref PolyHoleCg poly,
              [In] ref EdgeCg line,
              [In] bool leftSide);

        /// <summary>
        /// Function to connect holes to the boundary of a polygon
        /// </summary>
        /// <param name="poly">Polygon input</param>
        /// <returns>Polygon point list</returns>
        [DllImport("DALSARIO.CGAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern PointCgList ConnectHoles(
              [In] ref PolyHoleCg poly);
    }

    /// <summary>
    /// Passed by value to Gen3DSurface, Gen3DSurfaceWithOpening and Interpolate as a plain int. The
    /// numeric values are what the native side sees, so they must stay in step with it.
    /// </summary>
    public enum InterpolationTechnique
    {
        /// <summary>
        /// Value 0. Renumbering or reordering these members changes which interpolation the native
        /// code runs, and the compiler gives no warning.
        /// </summary>
        LINEAR = 0,
        NEAREST = 1,
        CUBIC = 2,
        /// <summary>
        /// Highest value, 3. Any value added here must also exist on the native side, or the call
        /// receives a technique it does not know.
        /// </summary>
        V4 = 3,
    };

    /// <summary>
    /// A polygon with holes: one outer boundary plus a list of hole rings. C# structs use
    /// sequential layout by default, so the field order here is the native memory order. Swapping
    /// the two fields would make the native code read the hole list as the boundary.
    /// </summary>
    internal struct PolyHoleCg
    {
        /// <summary>
        /// Embedded by value, not by pointer. The native struct therefore starts with the
        /// boundary's count and pointer pair.
        /// </summary>
        public PolylineCg Boundary;
        public PolylineCgList Holes;
    };

    /// <summary>
    /// Count-plus-pointer pair. polyCgs points to num_poly consecutive PolyHoleCg records in native
    /// memory. Lists returned by the library are released through FreePolyHolesList or
    /// FreePolyHoleCgList, not the managed allocator.
    /// </summary>
    internal struct PolyHoleCgList
    {
        /// <summary>
        /// Declared before the pointer, as in every list struct in this file. The native side reads
        /// the count first, so the two fields must not be swapped.
        /// </summary>
        public int num_poly;
        public IntPtr polyCgs;
    }

    /// <summary>
    /// 3D counterpart of PolyHoleCg. It has the same layout but holds 3D polylines, and it is only
    /// paired with PolyHoleCgList3D in the 3D PolyBoolOp overload.
    /// </summary>
    internal struct PolyHoleCg3D
    {
        public PolylineCg3D Boundary;
        public PolylineCgList3D Holes;
    };

    /// <summary>
    /// Kept as a distinct type from PolyHoleCgList even though the fields are identical. This lets
    /// the two PolyBoolOp and FreePolyHolesList overloads pick the 2D or 3D native entry point by
    /// argument type.
    /// </summary>
    internal struct PolyHoleCgList3D
    {
        public int num_poly;
        public IntPtr polyCgs;
    }

    /// <summary>
    /// Pair of integer indices. Its layout matches the Index1/Index2 tail of FaceCgInfo.
    /// </summary>
    internal struct FaceIndexCg
    {
        public int index1;
        public int index2;
    }

    /// <summary>
    /// One face carried by value, plus two integer indices, returned in FaceCgInfoList by
    /// ComputeMeshOverlay. Because the face is embedded, each record is the size of a FaceCg plus
    /// two ints. Stepping through the native array has to use that full size.
    /// </summary>
    internal struct FaceCgInfo
    {
        public FaceCg Facecg;
        public int Index1;
        public int Index2;
    }

    /// <summary>
    /// faces points to num_faces consecutive FaceCgInfo records.
    /// </summary>
    internal struct FaceCgInfoList
    {
        public int num_faces;
        public IntPtr faces;
    }

    /// <summary>
    /// Wraps a single native pointer. Obtain it from InitCount, pass it by reference to
    /// IncreaseCount, and release it with DisposeCount. Copying the struct copies only the pointer,
    /// so disposing it twice through two copies frees the same memory twice.
    /// </summary>
    internal struct CountCarrier
    {
        /// <summary>
        /// Native-owned. The managed side never allocates or frees what this points to.
        /// </summary>
        public IntPtr CurrCount;
    }

    /// <summary>
    /// Public so it can be embedded in the public MeshCg. elements points to num_element native
    /// records. Lists returned by ConvexHull are released with FreeElementCgList.
    /// </summary>
    public struct ElementCgList
    {
        public int num_element;
        public IntPtr elements;
    }

    /// <summary>
    /// 2D point list. points refers to num_points PointCg records. Lists returned by ConvexHullD
    /// and ConnectHoles are released with FreePointList.
    /// </summary>
    internal struct PointCgList
    {
        public int num_points;
        public IntPtr points;
    }

    /// <summary>
    /// A mesh is its element list followed by its point list, both embedded by value. The native
    /// struct is therefore four fields wide: count, pointer, count, pointer. Meshes returned by the
    /// Gen* functions are released with FreeMeshCg.
    /// </summary>
    public struct MeshCg
    {
        /// <summary>
        /// Must stay first, because the native layout places the elements before the points.
        /// </summary>
        public ElementCgList element_list;
        public PointCg3DList point_list;
    };

    /// <summary>
    /// meshes points to num_meshes consecutive MeshCg records, each holding two count and pointer
    /// pairs. It is the input to MeshOverlayCompute.
    /// </summary>
    public struct MeshCgList
    {
        public int num_meshes;
        public IntPtr meshes;
    };

    /// <summary>
    /// 3D point list used both as input and as output. Lists returned by ClusterPointOperation are
    /// released with FreePoint3DList.
    /// </summary>
    public struct PointCg3DList
    {
        public int num_points;
        /// <summary>
        /// IntPtr follows the process bitness. The native library must be built for the same
        /// architecture as the process, or every struct that contains a pointer is misaligned.
        /// </summary>
        public IntPtr points;
    }

    /// <summary>
    /// Returned by the triangulation, overlay and set-operation calls. It is released with
    /// FreeFace3D, not FreeFace, because the native 2D and 3D free functions are separate.
    /// </summary>
    public struct FaceCg3DList
    {
        public int num_faces;
        public IntPtr faces;
    }

    /// <summary>
    /// 2D face list, used as input (platforms, holes) and as output (MeshPolygonCDT,
    /// FaceGeneration). Outputs are released with FreeFace.
    /// </summary>
    public struct FaceCgList
    {
        public int num_faces;
        public IntPtr faces;
    }

    /// <summary>
    /// One 2D face given as a ring of points: num_points entries at points.
    /// </summary>
    internal struct FaceCg
    {
        public int num_points;
        public IntPtr points;
    }

    /// <summary>
    /// Same layout as FaceCg, but its points are 3D. The point size used when reading points must
    /// match this type.
    /// </summary>
    internal struct FaceCg3D
    {
        public int num_points;
        public IntPtr points;
    }

    /// <summary>
    /// Face list plus a parallel native array, indices, that maps each face to the element it came
    /// from. Released as a whole with FreeFaceOverlayInfo.
    /// </summary>
    public struct FaceOverlayInfo
    {
        public FaceCgList face_list;
        /// <summary>
        /// Carries no count of its own. Its length follows face_list.num_faces.
        /// </summary>
        public IntPtr indices;
    }

    /// <summary>
    /// Extended overlay result. It carries per-face input indexes, a pointer to counts, and a
    /// key/value list. Released as a whole with FreeFaceOverlayInfo2, so the inner face list must
    /// not also be freed separately.
    /// </summary>
    public struct FaceOverlayInfo2
    {
        public FaceCgList face_list;
        public IntPtr input_indexes;
        public IntPtr index_count;
        /// <summary>
        /// Internal even though the struct is public, because KeyValuePairCgList is internal. It is
        /// still marshalled in this position, so its place in the layout must stay last.
        /// </summary>
        internal KeyValuePairCgList index_list;
    }

    /// <summary>
    /// Jagged result: num_faceList entries, each itself a face list. Released with
    /// FreeFaceJagged3D, which releases the nested lists too.
    /// </summary>
    internal struct FaceCg3DJaggedList
    {
        public int num_faceList;
        public IntPtr faceJaggedList;
    };

    /// <summary>
    /// Edges given by coordinates. edges points to num_edge EdgeCg records, each holding two
    /// embedded points. Released with FreeEdge.
    /// </summary>
    internal struct EdgeCgList
    {
        public int num_edge;
        public IntPtr edges;
    }

    /// <summary>
    /// Edges given by index into an accompanying point list, such as givenMeshPoints. Each index
    /// must therefore be smaller than that list's num_points.
    /// </summary>
    internal struct EdgeIndexList
    {
        public int num_edges;
        public IntPtr edges;
    }

    /// <summary>
    /// Two names are involved: the count field is num_lines and the pointer is polylines. Each
    /// entry is a PolylineCg. Lists returned by SnapRoundSegments are released with
    /// FreePolylineList.
    /// </summary>
    internal struct PolylineCgList
    {
        public int num_lines;
        public IntPtr polylines;
    };

    /// <summary>
    /// 3D variant, used only for the holes inside PolyHoleCg3D.
    /// </summary>
    internal struct PolylineCgList3D
    {
        public int num_lines;
        public IntPtr polylines;
    };

    /// <summary>
    /// Also returned by value from MinimumAreaBoundingBox. There is no dedicated free call for a
    /// single polyline in this interface.
    /// </summary>
    internal struct PolylineCg
    {
        public int num_points;
        public IntPtr points;
    };

    internal struct PolylineCg3D
    {
        public int num_points;
        public IntPtr points;
    };

    /// <summary>
    /// Both endpoints are stored inline, so this struct has a fixed size and holds no native
    /// pointers. For ClipPolygon it defines the clipping line, and its direction decides which side
    /// counts as left.
    /// </summary>
    internal struct EdgeCg
    {
        public PointCg first_point;
        public PointCg second_point;
    };

    /// <summary>
    /// Used both for input (alpha levels, linear program coefficients and bounds) and for output
    /// (Interpolate, LinearProgOutput.values). Outputs are released with FreeDoubleList.
    /// </summary>
    internal struct DoubleCgList
    {
        public int num_double;
        public IntPtr doubles;
    };

    /// <summary>
    /// rows points to num_rows row entries. The column count comes from each row rather than from
    /// this struct.
    /// </summary>
    internal struct DoubleCgMatrix
    {
        public int num_rows;
        public IntPtr rows;
    };

    /// <summary>
    /// Pairs of polygon indices produced by PolygonBatchIntersectionTest and
    /// GetNonOverlappingPolygonGroups. Released with FreeKeyValuePairCgList.
    /// </summary>
    internal struct KeyValuePairCgList
    {
        public int num_pairs;
        public IntPtr pairs;
    };

    /// <summary>
    /// Passed as an int to ComputePolySetOpArr and both PolyBoolOp overloads. The numbers are the
    /// native operation codes, so they must not be renumbered.
    /// </summary>
    public enum PolyOp
    {
        /// <summary>
        /// Value 0. Union has no code here; the union calls (ComputeXOR, PolygonUnion) are separate
        /// entry points.
        /// </summary>
        Intersection = 0,
        Difference = 1,
        XOR = 2
    }

    /// <summary>
    /// Result of LinearProgramSolve. state is the solver status, value is the objective value, and
    /// values holds one entry per decision variable. The embedded list is native-owned and is
    /// released with FreeDoubleList.
    /// </summary>
    internal struct LinearProgOutput
    {
        /// <summary>
        /// A solver status code. Its meaning is defined by the native solver, so values and value
        /// should be read only after checking this field.
        /// </summary>
        public int state;
        public double value;
        public DoubleCgList values;
    };

    /// <summary>
    /// input_partition_count points to input_count integers. Each integer gives how many
    /// consecutive entries of partitions belong to the matching input polygon; for example, counts
    /// 2 and 3 cover 5 partitions. Released with FreePolygonPartitionList.
    /// </summary>
    internal struct PolygonPartitionList
    {
        public int input_count;
        public IntPtr input_partition_count;
        public FaceCgList partitions;
    };
}
