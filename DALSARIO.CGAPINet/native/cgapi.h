// DALSARIO.CGAPI: the native geometry library behind DALSARIO.CGAPINet (007). The structs below
// are the native side of the ones that CGAPI.Interop.cs marshals (sequential layout, a count
// before each pointer). Everything that this library hands out is allocated with malloc, and the
// Free* entry points release it with free; the wrapper also hands its own AllocCoTaskMem buffers
// to FreeDoubleList, which Mono allocates with malloc as well.
#pragma once

#include <cstdlib>
#include <vector>

#define CGAPI extern "C" __attribute__((visibility("default")))

extern "C" {
struct PointCg { double x, y; };
struct PointCg3D { double x, y, z; };
struct PointCgList { int num_points; PointCg* points; };
struct PointCg3DList { int num_points; PointCg3D* points; };
// PolylineCg and FaceCg share one layout: a ring of 2D points.
struct PolylineCg { int num_points; PointCg* points; };
typedef PolylineCg FaceCg;
struct FaceCg3D { int num_points; PointCg3D* points; };
struct FaceCgList { int num_faces; FaceCg* faces; };
struct FaceCg3DList { int num_faces; FaceCg3D* faces; };
struct FaceCg3DJaggedList { int num_faceList; FaceCg3DList* faceJaggedList; };
struct PolylineCgList { int num_lines; PolylineCg* polylines; };
struct PolyHoleCg { PolylineCg Boundary; PolylineCgList Holes; };
struct PolyHoleCgList { int num_poly; PolyHoleCg* polyCgs; };
struct EdgeCg { PointCg first_point, second_point; };
struct EdgeCgList { int num_edge; EdgeCg* edges; };
struct EdgeIndex { int e1, e2; };
struct EdgeIndexList { int num_edges; EdgeIndex* edges; };
struct ElementCg { int v1, v2, v3; };
struct ElementCgList { int num_element; ElementCg* elements; };
struct MeshCg { ElementCgList element_list; PointCg3DList point_list; };
struct MeshCgList { int num_meshes; MeshCg* meshes; };
struct DoubleCgList { int num_double; double* doubles; };
struct DoubleCgMatrix { int num_rows; DoubleCgList* rows; };
struct KeyValuePairCg { int key, value; };
struct KeyValuePairCgList { int num_pairs; KeyValuePairCg* pairs; };
struct FaceIndexCg { int index1, index2; };
struct FaceOverlayInfo { FaceCgList face_list; FaceIndexCg* indices; };
struct FaceOverlayInfo2 { FaceCgList face_list; int* input_indexes; int* index_count; KeyValuePairCgList index_list; };
struct PolygonPartitionList { int input_count; int* input_partition_count; FaceCgList partitions; };
struct LinearProgOutput { int state; double value; DoubleCgList values; };
struct AlphaShapeCg { int num_faces; void* AlphaShape; };
struct AlphaShapeClassificationTypeCgList { int num_faces; int* classType; };
struct CountCarrier { int* CurrCount; };
#pragma pack(push, 1)
struct SnapRoundingOption { double PixelSize; bool IsISR; bool IsOutputInteger; int KdTrees; };
#pragma pack(pop)
// The packed SnapRoundingOption (14 bytes) as it arrives by value: Mono splits it into two
// eight-byte chunks, the double and the rest (in registers on x86-64 and arm64), where the C
// compiler would take a packed struct with an unaligned int from the stack on x86-64. This shape
// has the same bytes and is passed the way Mono passes them.
struct SnapRoundingOptionArg { double PixelSize; unsigned char rest[8]; };
}

namespace cgapi {

struct P2 { double x, y; };
struct P3 { double x, y, z; };
typedef std::vector<P2> Ring;
typedef std::vector<P3> Ring3;
struct PolyHoles { Ring outer; std::vector<Ring> holes; };

// Never returns null, so that a list of zero items can still be copied by Marshal.Copy.
template <class T> T* alloc(std::size_t n) { return static_cast<T*>(std::calloc(n ? n : 1, sizeof(T))); }

// Readers of the marshalled input; points with a NaN or infinite coordinate are skipped.
Ring read(const PolylineCg& ring);
std::vector<P3> read(const PointCg3DList& list);
std::vector<P2> read(const PointCgList& list);
PolyHoles read(const PolyHoleCg& poly);

// Builders of the output, released by the matching Free* entry point.
PolylineCg make(const Ring& ring);
FaceCg3D make(const Ring3& ring);
FaceCgList makeFaces(const std::vector<Ring>& rings);
FaceCg3DList makeFaces3D(const std::vector<Ring3>& rings);
PolylineCgList makePolylines(const std::vector<Ring>& lines);
PolyHoleCgList makePolyHoles(const std::vector<PolyHoles>& polys);
PointCgList makePoints(const std::vector<P2>& points);
PointCg3DList makePoints3D(const std::vector<P3>& points);
DoubleCgList makeDoubles(const std::vector<double>& values);
KeyValuePairCgList makePairs(const std::vector<std::pair<int, int>>& pairs);

// Delaunay triangles (in the xy plane, counterclockwise) of the points left after grid clustering
// with cells of gridSize (no clustering when gridSize is not positive).
std::vector<P3> clusterPoints(std::vector<P3> points, double gridSize);
std::vector<Ring3> delaunayTriangles(const std::vector<P3>& points, double gridSize);

// Height at (x, y) on the plane through a planar ring (Newell's normal).
double planeZ(const Ring3& ring, double x, double y);

// Whether (x, y) lies inside the ring (even-odd crossings).
bool inside(const Ring& ring, double x, double y);

}  // namespace cgapi

namespace cgapi {
// Every entry point catches what CGAL throws (a failed precondition, degenerate input) and then
// returns an empty result: an exception must not cross into the managed caller.
template <class Body, class Fallback> auto guard(Body body, Fallback fallback) -> decltype(body())
{
    try {
        return body();
    } catch (...) {
        return fallback();
    }
}
}  // namespace cgapi
