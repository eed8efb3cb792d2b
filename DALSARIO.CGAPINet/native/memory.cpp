// DALSARIO.CGAPI: reading the marshalled structs, building the results, and the Free* and count
// entry points that release them.
#include "cgapi.h"

#include <cmath>

namespace cgapi {

static bool finite(double x, double y) { return std::isfinite(x) && std::isfinite(y); }

Ring read(const PolylineCg& ring)
{
    Ring out;
    for (int i = 0; ring.points && i < ring.num_points; i++)
        if (finite(ring.points[i].x, ring.points[i].y))
            out.push_back({ring.points[i].x, ring.points[i].y});
    return out;
}

std::vector<P3> read(const PointCg3DList& list)
{
    std::vector<P3> out;
    for (int i = 0; list.points && i < list.num_points; i++)
        if (finite(list.points[i].x, list.points[i].y) && std::isfinite(list.points[i].z))
            out.push_back({list.points[i].x, list.points[i].y, list.points[i].z});
    return out;
}

std::vector<P2> read(const PointCgList& list)
{
    return read(PolylineCg{list.num_points, list.points});
}

PolyHoles read(const PolyHoleCg& poly)
{
    PolyHoles out{read(poly.Boundary), {}};
    for (int i = 0; poly.Holes.polylines && i < poly.Holes.num_lines; i++)
        out.holes.push_back(read(poly.Holes.polylines[i]));
    return out;
}

PolylineCg make(const Ring& ring)
{
    PolylineCg out{(int)ring.size(), alloc<PointCg>(ring.size())};
    for (std::size_t i = 0; i < ring.size(); i++) out.points[i] = {ring[i].x, ring[i].y};
    return out;
}

FaceCg3D make(const Ring3& ring)
{
    FaceCg3D out{(int)ring.size(), alloc<PointCg3D>(ring.size())};
    for (std::size_t i = 0; i < ring.size(); i++) out.points[i] = {ring[i].x, ring[i].y, ring[i].z};
    return out;
}

FaceCgList makeFaces(const std::vector<Ring>& rings)
{
    FaceCgList out{(int)rings.size(), alloc<FaceCg>(rings.size())};
    for (std::size_t i = 0; i < rings.size(); i++) out.faces[i] = make(rings[i]);
    return out;
}

FaceCg3DList makeFaces3D(const std::vector<Ring3>& rings)
{
    FaceCg3DList out{(int)rings.size(), alloc<FaceCg3D>(rings.size())};
    for (std::size_t i = 0; i < rings.size(); i++) out.faces[i] = make(rings[i]);
    return out;
}

PolylineCgList makePolylines(const std::vector<Ring>& lines)
{
    PolylineCgList out{(int)lines.size(), alloc<PolylineCg>(lines.size())};
    for (std::size_t i = 0; i < lines.size(); i++) out.polylines[i] = make(lines[i]);
    return out;
}

PolyHoleCgList makePolyHoles(const std::vector<PolyHoles>& polys)
{
    PolyHoleCgList out{(int)polys.size(), alloc<PolyHoleCg>(polys.size())};
    for (std::size_t i = 0; i < polys.size(); i++)
        out.polyCgs[i] = PolyHoleCg{make(polys[i].outer), makePolylines(polys[i].holes)};
    return out;
}

PointCgList makePoints(const std::vector<P2>& points)
{
    PolylineCg ring = make(points);
    return PointCgList{ring.num_points, ring.points};
}

PointCg3DList makePoints3D(const std::vector<P3>& points)
{
    FaceCg3D ring = make(points);
    return PointCg3DList{ring.num_points, ring.points};
}

DoubleCgList makeDoubles(const std::vector<double>& values)
{
    DoubleCgList out{(int)values.size(), alloc<double>(values.size())};
    for (std::size_t i = 0; i < values.size(); i++) out.doubles[i] = values[i];
    return out;
}

KeyValuePairCgList makePairs(const std::vector<std::pair<int, int>>& pairs)
{
    KeyValuePairCgList out{(int)pairs.size(), alloc<KeyValuePairCg>(pairs.size())};
    for (std::size_t i = 0; i < pairs.size(); i++) out.pairs[i] = {pairs[i].first, pairs[i].second};
    return out;
}

double planeZ(const Ring3& ring, double x, double y)
{
    double nx = 0, ny = 0, nz = 0, cx = 0, cy = 0, cz = 0;
    for (std::size_t i = 0; i < ring.size(); i++) {
        const P3& a = ring[i];
        const P3& b = ring[(i + 1) % ring.size()];
        nx += (a.y - b.y) * (a.z + b.z);
        ny += (a.z - b.z) * (a.x + b.x);
        nz += (a.x - b.x) * (a.y + b.y);
        cx += a.x; cy += a.y; cz += a.z;
    }
    if (ring.empty()) return 0;
    cx /= ring.size(); cy /= ring.size(); cz /= ring.size();
    // A ring seen edge-on from above has no height function: its mean height stands for it.
    if (std::abs(nz) <= 1e-12 * (std::abs(nx) + std::abs(ny))) return cz;
    return cz - (nx * (x - cx) + ny * (y - cy)) / nz;
}

bool inside(const Ring& ring, double x, double y)
{
    bool in = false;
    for (std::size_t i = 0, j = ring.size() - 1; i < ring.size(); j = i++) {
        const P2& a = ring[i];
        const P2& b = ring[j];
        if ((a.y > y) != (b.y > y) && x < (b.x - a.x) * (y - a.y) / (b.y - a.y) + a.x) in = !in;
    }
    return in;
}

}  // namespace cgapi

template <class T> static void release(T*& p) { std::free(p); p = nullptr; }

static void freeRing(PolylineCg& r) { release(r.points); r.num_points = 0; }
static void freeRing3(FaceCg3D& r) { release(r.points); r.num_points = 0; }

static void freeFaces(FaceCgList& list)
{
    for (int i = 0; list.faces && i < list.num_faces; i++) freeRing(list.faces[i]);
    release(list.faces);
    list.num_faces = 0;
}

static void freeFaces3D(FaceCg3DList& list)
{
    for (int i = 0; list.faces && i < list.num_faces; i++) freeRing3(list.faces[i]);
    release(list.faces);
    list.num_faces = 0;
}

static void freePolylines(PolylineCgList& list)
{
    for (int i = 0; list.polylines && i < list.num_lines; i++) freeRing(list.polylines[i]);
    release(list.polylines);
    list.num_lines = 0;
}

static void freePairs(KeyValuePairCgList& list) { release(list.pairs); list.num_pairs = 0; }

CGAPI void FreeFace(FaceCgList* list) { if (list) freeFaces(*list); }
CGAPI void FreeFace3D(FaceCg3DList* list) { if (list) freeFaces3D(*list); }
CGAPI void FreePolylineList(PolylineCgList* list) { if (list) freePolylines(*list); }
CGAPI void FreeKeyValuePairCgList(KeyValuePairCgList* list) { if (list) freePairs(*list); }
CGAPI void FreeDoubleList(DoubleCgList* list) { if (list) { release(list->doubles); list->num_double = 0; } }
CGAPI void FreePointList(PointCgList* list) { if (list) { release(list->points); list->num_points = 0; } }
CGAPI void FreePoint3DList(PointCg3DList* list) { if (list) { release(list->points); list->num_points = 0; } }
CGAPI void FreeElementCgList(ElementCgList* list) { if (list) { release(list->elements); list->num_element = 0; } }

CGAPI void FreeFaceJagged3D(FaceCg3DJaggedList* list)
{
    if (!list) return;
    for (int i = 0; list->faceJaggedList && i < list->num_faceList; i++) freeFaces3D(list->faceJaggedList[i]);
    release(list->faceJaggedList);
    list->num_faceList = 0;
}

// Serves the 2D and the 3D overload alike: both lists hold a boundary and a hole list per polygon.
CGAPI void FreePolyHolesList(PolyHoleCgList* list)
{
    if (!list) return;
    for (int i = 0; list->polyCgs && i < list->num_poly; i++) {
        freeRing(list->polyCgs[i].Boundary);
        freePolylines(list->polyCgs[i].Holes);
    }
    release(list->polyCgs);
    list->num_poly = 0;
}

CGAPI void FreePolyHoleCgList(PolyHoleCgList* list) { FreePolyHolesList(list); }

CGAPI void FreeMeshCg(MeshCg* mesh)
{
    if (!mesh) return;
    FreeElementCgList(&mesh->element_list);
    FreePoint3DList(&mesh->point_list);
}

CGAPI void FreeFaceOverlayInfo(FaceOverlayInfo* info)
{
    if (!info) return;
    freeFaces(info->face_list);
    release(info->indices);
}

CGAPI void FreeFaceOverlayInfo2(FaceOverlayInfo2* info)
{
    if (!info) return;
    freeFaces(info->face_list);
    release(info->input_indexes);
    release(info->index_count);
    freePairs(info->index_list);
}

CGAPI void FreePolygonPartitionList(PolygonPartitionList* list)
{
    if (!list) return;
    release(list->input_partition_count);
    list->input_count = 0;
    freeFaces(list->partitions);
}

CGAPI CountCarrier InitCount()
{
    return CountCarrier{cgapi::alloc<int>(1)};
}

CGAPI void IncreaseCount(CountCarrier* carrier)
{
    if (carrier && carrier->CurrCount) ++*carrier->CurrCount;
}

CGAPI void DisposeCount(CountCarrier* carrier)
{
    if (carrier) release(carrier->CurrCount);
}
