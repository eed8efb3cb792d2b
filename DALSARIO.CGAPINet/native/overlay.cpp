// DALSARIO.CGAPI: overlays, polygon set operations, face generation and snap rounding, all on
// one exact arrangement of segments (CGAL Arrangement_2 over the exact kernel). Each segment
// carries the ids of the rings it came from; a face lies inside a ring when crossing from the
// unbounded face to it crosses that ring's edges an odd number of times.
#include "cgapi.h"

#include <CGAL/Exact_predicates_exact_constructions_kernel.h>
#include <CGAL/Arr_segment_traits_2.h>
#include <CGAL/Arr_curve_data_traits_2.h>
#include <CGAL/Arr_extended_dcel.h>
#include <CGAL/Arrangement_2.h>
#include <CGAL/Snap_rounding_traits_2.h>
#include <CGAL/Snap_rounding_2.h>

#include <algorithm>
#include <cstring>
#include <functional>
#include <list>
#include <map>
#include <queue>
#include <set>
#include <unordered_map>
#include <unordered_set>

using cgapi::P2;
using cgapi::P3;
using cgapi::Ring;
using cgapi::Ring3;

namespace {

typedef CGAL::Exact_predicates_exact_constructions_kernel K;
typedef K::Point_2 Point;
typedef K::Segment_2 Segment;
typedef std::vector<Point> Loop;
typedef std::vector<int> Ids;

struct Concat {
    Ids operator()(const Ids& a, const Ids& b) const
    {
        Ids r(a);
        r.insert(r.end(), b.begin(), b.end());
        return r;
    }
};

typedef CGAL::Arr_segment_traits_2<K> Segment_traits;
typedef CGAL::Arr_curve_data_traits_2<Segment_traits, Ids, Concat> Traits;
typedef CGAL::Arr_face_extended_dcel<Traits, int> Dcel;
typedef CGAL::Arrangement_2<Traits, Dcel> Arr;
typedef Arr::Face_handle Face;
typedef Arr::Halfedge_handle Half;
typedef Arr::Vertex_handle Vertex;
typedef Arr::Ccb_halfedge_circulator Ccb;

P2 toP2(const Point& p) { return {CGAL::to_double(p.x()), CGAL::to_double(p.y())}; }

Loop toLoop(const Ring& ring)
{
    Loop out;
    for (const P2& p : ring) {
        Point q(p.x, p.y);
        if (out.empty() || out.back() != q) out.push_back(q);
    }
    while (out.size() > 1 && out.front() == out.back()) out.pop_back();
    return out;
}

Ring toRing(const Loop& loop)
{
    Ring out;
    for (const Point& p : loop) out.push_back(toP2(p));
    return out;
}

// The points as they are, so that edges can index them.
std::vector<P3> indexedPoints(const PointCg3D* points, int count)
{
    std::vector<P3> out;
    for (int i = 0; points && i < count; i++) out.push_back({points[i].x, points[i].y, points[i].z});
    return out;
}

bool finite(const P3& p) { return std::isfinite(p.x) && std::isfinite(p.y) && std::isfinite(p.z); }

// The ids that d holds an odd number of times, switched in or out of the sorted label.
Ids toggle(const Ids& label, Ids d)
{
    std::sort(d.begin(), d.end());
    Ids odd, out;
    for (std::size_t i = 0, j; i < d.size(); i = j) {
        for (j = i; j < d.size() && d[j] == d[i]; j++) {}
        if ((j - i) % 2) odd.push_back(d[i]);
    }
    std::set_symmetric_difference(label.begin(), label.end(), odd.begin(), odd.end(), std::back_inserter(out));
    return out;
}

template <class F> void forCcb(Ccb start, F f)
{
    Ccb c = start;
    do f(Half(c)); while (++c != start);
}

template <class F> void forBoundary(Face face, F f)
{
    if (face->has_outer_ccb()) forCcb(face->outer_ccb(), f);
    for (auto it = face->inner_ccbs_begin(); it != face->inner_ccbs_end(); ++it) forCcb(*it, f);
}

K::FT signedArea(const Loop& loop)
{
    K::FT a = 0;
    for (std::size_t i = 0; i < loop.size(); i++) {
        const Point& p = loop[i];
        const Point& q = loop[(i + 1) % loop.size()];
        a += p.x() * q.y() - q.x() * p.y();
    }
    return a / 2;
}

void dropCollinear(Loop& loop)
{
    for (bool changed = true; changed && loop.size() > 3;) {
        changed = false;
        for (std::size_t i = 0; i < loop.size() && loop.size() > 3;) {
            std::size_t n = loop.size();
            if (CGAL::collinear(loop[(i + n - 1) % n], loop[i], loop[(i + 1) % n])) {
                loop.erase(loop.begin() + i);
                changed = true;
            } else {
                i++;
            }
        }
    }
}

class Overlay {
public:
    void segment(const Point& a, const Point& b, int id)
    {
        if (a != b) curves_.push_back(Traits::Curve_2(Segment(a, b), id < 0 ? Ids() : Ids{id}));
    }

    void ring(const Loop& loop, int id)
    {
        for (std::size_t i = 0; loop.size() > 1 && i < loop.size(); i++) segment(loop[i], loop[(i + 1) % loop.size()], id);
    }

    void ring(const Ring& ring, int id) { this->ring(toLoop(ring), id); }

    void polyHoles(const cgapi::PolyHoles& poly, int id)
    {
        ring(poly.outer, id);
        for (const Ring& hole : poly.holes) ring(hole, id);
    }

    // Builds the arrangement and labels its faces. With splitHoles, every bounded face that holds
    // holes is cut by vertical segments from the holes' leftmost and rightmost vertices, so that
    // each face can be handed out as one ring.
    void build(bool splitHoles)
    {
        CGAL::insert(arr_, curves_.begin(), curves_.end());
        curves_.clear();
        label();
        if (splitHoles) bridge([](Face) { return true; }, false);
    }

    // Joins the holes of the chosen faces to the boundary: one segment to the right from each
    // hole's rightmost vertex (connectOnly), or the vertical cuts of build.
    void bridge(const std::function<bool(Face)>& chosen, bool connectOnly)
    {
        std::vector<Traits::Curve_2> cuts;
        for (auto f = arr_.faces_begin(); f != arr_.faces_end(); ++f) {
            if (f->is_unbounded() || f->number_of_inner_ccbs() == 0 || !chosen(f)) continue;
            for (auto h = f->inner_ccbs_begin(); h != f->inner_ccbs_end(); ++h) {
                // Segments that hang loose in the face enclose nothing and stay as they are.
                Loop v;
                bool encloses = false;
                forCcb(*h, [&](Half e) {
                    v.push_back(e->source()->point());
                    encloses = encloses || e->twin()->face() != f;
                });
                if (!encloses) continue;
                auto byXThenY = [](const Point& a, const Point& b) { return CGAL::compare_xy(a, b) == CGAL::SMALLER; };
                auto byXThenMinusY = [](const Point& a, const Point& b) {
                    return a.x() < b.x() || (a.x() == b.x() && a.y() > b.y());
                };
                Point rightTop = *std::max_element(v.begin(), v.end(), byXThenY);
                if (connectOnly) {
                    cut(f, rightTop, K::Vector_2(1, 0), cuts);
                    continue;
                }
                cut(f, *std::min_element(v.begin(), v.end(), byXThenMinusY), K::Vector_2(0, 1), cuts);
                cut(f, *std::min_element(v.begin(), v.end(), byXThenY), K::Vector_2(0, -1), cuts);
                cut(f, rightTop, K::Vector_2(0, 1), cuts);
                cut(f, *std::max_element(v.begin(), v.end(), byXThenMinusY), K::Vector_2(0, -1), cuts);
            }
        }
        if (cuts.empty()) return;
        CGAL::insert(arr_, cuts.begin(), cuts.end());
        label();
    }

    const Ids& label(Face f) const { return labels_[f->data()]; }

    std::vector<Face> boundedFaces()
    {
        std::vector<Face> out;
        for (auto f = arr_.faces_begin(); f != arr_.faces_end(); ++f)
            if (!f->is_unbounded()) out.push_back(f);
        return out;
    }

    // The outer boundary of a face, counterclockwise; dangling edges are left out unless asked for.
    static Loop outer(Face f, bool withDangling = false)
    {
        Loop out;
        forCcb(f->outer_ccb(), [&](Half e) {
            if (withDangling || e->twin()->face() != f) out.push_back(e->source()->point());
        });
        return out;
    }

    // The polygons with holes that the chosen faces make up together.
    std::vector<cgapi::PolyHoles> regions(const std::function<bool(Face)>& chosen, bool simplify = true)
    {
        auto in = [&](Face f) { return !f->is_unbounded() && chosen(f); };
        auto border = [&](Half e) { return in(e->face()) && !in(e->twin()->face()); };

        // Faces joined across inner edges form one region each.
        std::unordered_map<const void*, int> region;
        int regions = 0;
        for (auto f = arr_.faces_begin(); f != arr_.faces_end(); ++f) {
            if (!in(f) || region.count(&*f)) continue;
            std::queue<Face> q;
            q.push(f);
            region[&*f] = regions;
            while (!q.empty()) {
                Face g = q.front();
                q.pop();
                forBoundary(g, [&](Half e) {
                    Face n = e->twin()->face();
                    if (in(n) && !region.count(&*n)) {
                        region[&*n] = regions;
                        q.push(n);
                    }
                });
            }
            regions++;
        }

        std::vector<std::vector<Loop>> outers(regions), holes(regions);
        std::unordered_set<const void*> seen;
        for (auto e = arr_.halfedges_begin(); e != arr_.halfedges_end(); ++e) {
            if (!border(e) || seen.count(&*e)) continue;
            Loop loop;
            Half c = e;
            do {
                seen.insert(&*c);
                loop.push_back(c->source()->point());
                Half n = c->next();
                while (!border(n)) n = n->twin()->next();
                c = n;
            } while (c != Half(e));
            if (simplify) dropCollinear(loop);
            K::FT a = signedArea(loop);
            if (a == 0) continue;
            (a > 0 ? outers : holes)[region[&*e->face()]].push_back(loop);
        }

        std::vector<cgapi::PolyHoles> out;
        for (int r = 0; r < regions; r++) {
            std::size_t first = out.size();
            for (const Loop& o : outers[r]) out.push_back({toRing(o), {}});
            for (const Loop& h : holes[r]) {
                // A region bounded by one outer ring takes all its holes; otherwise each hole goes
                // to the outer ring around it.
                std::size_t owner = first;
                Ring ring = toRing(h);
                for (std::size_t i = first; outers[r].size() > 1 && i < out.size(); i++)
                    if (cgapi::inside(out[i].outer, ring[0].x, ring[0].y)) owner = i;
                if (owner < out.size()) out[owner].holes.push_back(ring);
            }
        }
        return out;
    }

private:
    void label()
    {
        labels_.clear();
        for (auto f = arr_.faces_begin(); f != arr_.faces_end(); ++f) f->set_data(-1);
        Face start = arr_.unbounded_face();
        start->set_data(0);
        labels_.push_back({});
        std::queue<Face> q;
        q.push(start);
        while (!q.empty()) {
            Face f = q.front();
            q.pop();
            forBoundary(f, [&](Half e) {
                Face n = e->twin()->face();
                if (n->data() >= 0) return;
                Ids l = toggle(labels_[f->data()], e->curve().data());
                n->set_data((int)labels_.size());
                labels_.push_back(l);
                q.push(n);
            });
        }
    }

    // The segment from v in direction d to where it first meets the boundary of face f.
    void cut(Face f, const Point& v, const K::Vector_2& d, std::vector<Traits::Curve_2>& cuts)
    {
        K::Ray_2 ray(v, d);
        bool found = false;
        Point best;
        auto consider = [&](const Point& p) {
            if (p == v) return;
            if (!found || CGAL::has_smaller_distance_to_point(v, p, best)) best = p;
            found = true;
        };
        forBoundary(f, [&](Half e) {
            Segment s(e->source()->point(), e->target()->point());
            auto hit = CGAL::intersection(ray, s);
            if (!hit) return;
            if (const Point* p = boost::get<Point>(&*hit)) consider(*p);
            if (const Segment* q = boost::get<Segment>(&*hit)) {
                consider(q->source());
                consider(q->target());
            }
        });
        if (found) cuts.push_back(Traits::Curve_2(Segment(v, best), Ids()));
    }

    std::vector<Traits::Curve_2> curves_;
    Arr arr_;
    std::vector<Ids> labels_;
};

int firstBelow(const Ids& ids, int limit)
{
    return !ids.empty() && ids.front() < limit ? ids.front() : -1;
}

// The mesh's triangles as rings, ids from offset on; indexes outside the point list are skipped.
void addMesh(Overlay& o, const MeshCg& mesh, int offset)
{
    std::vector<P3> p = indexedPoints(mesh.point_list.points, mesh.point_list.num_points);
    int n = (int)p.size();
    for (int i = 0; mesh.element_list.elements && i < mesh.element_list.num_element; i++) {
        const ElementCg& e = mesh.element_list.elements[i];
        if (e.v1 < 0 || e.v2 < 0 || e.v3 < 0 || e.v1 >= n || e.v2 >= n || e.v3 >= n) continue;
        if (finite(p[e.v1]) && finite(p[e.v2]) && finite(p[e.v3]))
            o.ring(Ring{{p[e.v1].x, p[e.v1].y}, {p[e.v2].x, p[e.v2].y}, {p[e.v3].x, p[e.v3].y}}, offset + i);
    }
}

std::vector<Ring> readRings(const PolylineCgList& list)
{
    std::vector<Ring> out;
    for (int i = 0; list.polylines && i < list.num_lines; i++) out.push_back(cgapi::read(list.polylines[i]));
    return out;
}

std::vector<Ring> readRings(const FaceCgList& list)
{
    return readRings(PolylineCgList{list.num_faces, list.faces});
}

FaceOverlayInfo2 makeInfo2(const std::vector<Ring>& faces, const std::vector<int>& inputIndex,
                           const std::vector<std::vector<std::pair<int, int>>>& pairs)
{
    FaceOverlayInfo2 out{};
    out.face_list = cgapi::makeFaces(faces);
    out.input_indexes = cgapi::alloc<int>(faces.size());
    out.index_count = cgapi::alloc<int>(faces.size());
    std::vector<std::pair<int, int>> all;
    for (std::size_t i = 0; i < faces.size(); i++) {
        out.input_indexes[i] = inputIndex[i];
        out.index_count[i] = (int)pairs[i].size();
        all.insert(all.end(), pairs[i].begin(), pairs[i].end());
    }
    out.index_list = cgapi::makePairs(all);
    return out;
}

// The faces inside at least one input, each with the index pairs and the input index that its
// label gives.
FaceOverlayInfo2 labelledFaces(Overlay& o, const std::function<std::vector<std::pair<int, int>>(const Ids&)>& pairsOf,
                               const std::function<int(const Ids&)>& inputOf)
{
    std::vector<Ring> faces;
    std::vector<int> first;
    std::vector<std::vector<std::pair<int, int>>> pairs;
    for (Face f : o.boundedFaces()) {
        const Ids& l = o.label(f);
        if (l.empty()) continue;
        faces.push_back(toRing(Overlay::outer(f)));
        first.push_back(inputOf(l));
        pairs.push_back(pairsOf(l));
    }
    return makeInfo2(faces, first, pairs);
}

// Overlay of the polygons (ids from offset on) over whatever the overlay already holds: each face
// inside at least one input, with key 1 and the 1-based polygon number for every polygon over it
// and, for a mesh under the polygons (ids below offset), key 0 and the element's index. The input
// index of a face is the first polygon over it.
FaceOverlayInfo2 polygonFaces(Overlay& o, const PolylineCgList& polygons, int offset)
{
    std::vector<Ring> polys = readRings(polygons);
    for (std::size_t i = 0; i < polys.size(); i++) o.ring(polys[i], offset + (int)i);
    o.build(true);
    return labelledFaces(o, [&](const Ids& l) {
        std::vector<std::pair<int, int>> p;
        int element = firstBelow(l, offset);
        if (element >= 0) p.push_back({0, element});
        for (int id : l)
            if (id >= offset) p.push_back({1, id - offset + 1});
        return p;
    }, [&](const Ids& l) {
        auto polygon = std::lower_bound(l.begin(), l.end(), offset);
        return polygon != l.end() ? *polygon - offset : -1;
    });
}

std::vector<std::pair<int, int>> overlappingPairs(const std::vector<Ring>& polys)
{
    Overlay o;
    for (std::size_t i = 0; i < polys.size(); i++) o.ring(polys[i], (int)i);
    o.build(false);
    std::set<std::pair<int, int>> pairs;
    for (Face f : o.boundedFaces()) {
        const Ids& l = o.label(f);
        for (std::size_t i = 0; i < l.size(); i++)
            for (std::size_t j = i + 1; j < l.size(); j++) pairs.insert({l[i], l[j]});
    }
    return std::vector<std::pair<int, int>>(pairs.begin(), pairs.end());
}

// The cells of a planar mesh given by its points and edges (the bounded faces of the edges'
// arrangement), each as its rings and its outer ring lifted to the mesh heights.
struct Cells {
    std::vector<std::vector<Loop>> rings;
    std::vector<Ring3> lifted;
};

Cells meshCells(const std::vector<P3>& points, const EdgeIndexList& edges)
{
    Overlay m;
    std::map<Point, double, K::Less_xy_2> height;
    std::vector<std::pair<P3, P3>> ends;
    for (const P3& p : points)
        if (finite(p)) height.insert({Point(p.x, p.y), p.z});
    for (int i = 0; edges.edges && i < edges.num_edges; i++) {
        const EdgeIndex& e = edges.edges[i];
        if (e.e1 < 0 || e.e2 < 0 || e.e1 >= (int)points.size() || e.e2 >= (int)points.size()) continue;
        const P3& a = points[e.e1];
        const P3& b = points[e.e2];
        if (!finite(a) || !finite(b)) continue;
        m.segment(Point(a.x, a.y), Point(b.x, b.y), (int)ends.size());
        ends.push_back({a, b});
    }
    m.build(false);

    // Where mesh edges cross, the height comes from the first edge through the crossing.
    auto z = [&](Vertex v) {
        auto known = height.find(v->point());
        if (known != height.end()) return known->second;
        Arr::Halfedge_around_vertex_circulator c = v->incident_halfedges(), start = c;
        do {
            if (!c->curve().data().empty()) {
                const auto& e = ends[c->curve().data().front()];
                P2 p = toP2(v->point());
                double len = std::hypot(e.second.x - e.first.x, e.second.y - e.first.y);
                double t = len > 0 ? std::hypot(p.x - e.first.x, p.y - e.first.y) / len : 0;
                return e.first.z + t * (e.second.z - e.first.z);
            }
        } while (++c != start);
        return 0.0;
    };

    Cells cells;
    for (Face f : m.boundedFaces()) {
        std::vector<Loop> rings{Overlay::outer(f, true)};
        for (auto h = f->inner_ccbs_begin(); h != f->inner_ccbs_end(); ++h) {
            Loop hole;
            forCcb(*h, [&](Half e) { hole.push_back(e->source()->point()); });
            rings.push_back(hole);
        }
        Ring3 lifted;
        forCcb(f->outer_ccb(), [&](Half e) {
            P2 p = toP2(e->source()->point());
            lifted.push_back({p.x, p.y, z(e->source())});
        });
        cells.rings.push_back(rings);
        cells.lifted.push_back(lifted);
    }
    return cells;
}

Ring3 lift(const Loop& loop, const Ring3& plane)
{
    Ring3 out;
    for (const Point& p : loop) {
        P2 q = toP2(p);
        out.push_back({q.x, q.y, cgapi::planeZ(plane, q.x, q.y)});
    }
    return out;
}

enum Op { Intersection = 0, Difference = 1, Xor = 2 };

// The mesh cells cut by the platforms: per platform the pieces of the mesh inside it
// (perPlatform), or the pieces that the set operation keeps (in the first list). Pieces of
// platforms outside the mesh (the XOR) have no mesh height and lie at z = 0.
std::vector<std::vector<Ring3>> meshPieces(const PointCg3DList& meshPoints, const EdgeIndexList& edges,
                                           const FaceCgList& platforms, int op, bool perPlatform)
{
    Cells cells = meshCells(indexedPoints(meshPoints.points, meshPoints.num_points), edges);
    std::vector<Ring> plats = readRings(platforms);
    int count = (int)cells.rings.size();
    Overlay o;
    for (int c = 0; c < count; c++)
        for (const Loop& l : cells.rings[c]) o.ring(l, c);
    for (std::size_t p = 0; p < plats.size(); p++) o.ring(plats[p], count + (int)p);
    o.build(true);

    std::vector<std::vector<Ring3>> out(perPlatform ? plats.size() : 1);
    for (Face f : o.boundedFaces()) {
        const Ids& l = o.label(f);
        int cell = firstBelow(l, count);
        bool inPlatform = !l.empty() && l.back() >= count;
        Loop loop = Overlay::outer(f);
        if (perPlatform) {
            for (int id : l)
                if (cell >= 0 && id >= count) out[id - count].push_back(lift(loop, cells.lifted[cell]));
            continue;
        }
        bool keep = op == Intersection ? cell >= 0 && inPlatform
                  : op == Difference ? cell >= 0 && !inPlatform
                  : (cell >= 0) != inPlatform;
        if (keep) out[0].push_back(cell >= 0 ? lift(loop, cells.lifted[cell]) : lift(loop, Ring3()));
    }
    return out;
}

// The terrain (Delaunay triangles of the clustered points) under each platform, lifted onto the
// triangles' planes.
std::vector<std::vector<Ring3>> terrainOverlay(const PointCg3DList& points, const std::vector<Ring>& platforms, double gridSize)
{
    std::vector<Ring3> triangles = cgapi::delaunayTriangles(cgapi::read(points), gridSize);
    double minX = 1e300, minY = 1e300, maxX = -1e300, maxY = -1e300;
    for (const Ring& r : platforms)
        for (const P2& p : r) {
            minX = std::min(minX, p.x); maxX = std::max(maxX, p.x);
            minY = std::min(minY, p.y); maxY = std::max(maxY, p.y);
        }
    Overlay o;
    int count = (int)triangles.size();
    for (int t = 0; t < count; t++) {
        const Ring3& tri = triangles[t];
        // Triangles clear of every platform's bounding box cannot meet a platform.
        double tx0 = std::min({tri[0].x, tri[1].x, tri[2].x}), tx1 = std::max({tri[0].x, tri[1].x, tri[2].x});
        double ty0 = std::min({tri[0].y, tri[1].y, tri[2].y}), ty1 = std::max({tri[0].y, tri[1].y, tri[2].y});
        if (tx1 < minX || tx0 > maxX || ty1 < minY || ty0 > maxY) continue;
        o.ring(Ring{{tri[0].x, tri[0].y}, {tri[1].x, tri[1].y}, {tri[2].x, tri[2].y}}, t);
    }
    for (std::size_t p = 0; p < platforms.size(); p++) o.ring(platforms[p], count + (int)p);
    o.build(true);

    std::vector<std::vector<Ring3>> out(platforms.size());
    for (Face f : o.boundedFaces()) {
        const Ids& l = o.label(f);
        int t = firstBelow(l, count);
        if (t < 0) continue;
        Ring3 lifted = lift(Overlay::outer(f), triangles[t]);
        for (int id : l)
            if (id >= count) out[id - count].push_back(lifted);
    }
    return out;
}

FaceCg3DJaggedList makeJagged(const std::vector<std::vector<Ring3>>& lists)
{
    FaceCg3DJaggedList out{(int)lists.size(), cgapi::alloc<FaceCg3DList>(lists.size())};
    for (std::size_t i = 0; i < lists.size(); i++) out.faceJaggedList[i] = cgapi::makeFaces3D(lists[i]);
    return out;
}

std::vector<Segment> readEdges(const EdgeCgList& edges)
{
    std::vector<Segment> out;
    for (int i = 0; edges.edges && i < edges.num_edge; i++) {
        const EdgeCg& e = edges.edges[i];
        if (std::isfinite(e.first_point.x) && std::isfinite(e.first_point.y) &&
            std::isfinite(e.second_point.x) && std::isfinite(e.second_point.y))
            out.push_back(Segment(Point(e.first_point.x, e.first_point.y), Point(e.second_point.x, e.second_point.y)));
        else
            out.push_back(Segment());
    }
    return out;
}

// CGAL's snap rounding: one polyline per segment, in input order. A segment of zero length
// becomes the centre of its hot pixel (or the pixel's integer coordinates).
std::vector<Loop> snapRound(const SnapRoundingOption& option, const std::vector<Segment>& segments)
{
    typedef CGAL::Snap_rounding_traits_2<K> SR_traits;
    K::FT pixel = option.PixelSize;
    std::list<Segment> input;
    for (const Segment& s : segments)
        if (!s.is_degenerate()) input.push_back(s);
    std::list<std::list<Point>> rounded;
    if (!input.empty())
        CGAL::snap_rounding_2<SR_traits>(input.begin(), input.end(), rounded, pixel, option.IsISR,
                                        option.IsOutputInteger, (unsigned)std::max(1, option.KdTrees));
    std::vector<Loop> out;
    auto next = rounded.begin();
    for (const Segment& s : segments) {
        if (!s.is_degenerate()) {
            out.push_back(Loop(next->begin(), next->end()));
            ++next;
            continue;
        }
        double cx = std::floor(CGAL::to_double(s.source().x() / pixel));
        double cy = std::floor(CGAL::to_double(s.source().y() / pixel));
        out.push_back(option.IsOutputInteger ? Loop{Point(cx, cy)}
                                             : Loop{Point((cx + 0.5) * pixel, (cy + 0.5) * pixel)});
    }
    return out;
}

SnapRoundingOption unpack(const SnapRoundingOptionArg& arg)
{
    SnapRoundingOption option;
    std::memcpy(&option, &arg, sizeof option);
    return option;
}

std::vector<Ring> faceRings(Overlay& o, bool simplify)
{
    std::vector<Ring> out;
    for (Face f : o.boundedFaces()) {
        Loop loop = Overlay::outer(f);
        if (simplify) dropCollinear(loop);
        out.push_back(toRing(loop));
    }
    return out;
}

}  // namespace

CGAPI FaceOverlayInfo MeshOverlayComputation(MeshCg* mesh1, MeshCg* mesh2)
{
    return cgapi::guard([&] {
        Overlay o;
        int offset = mesh1->element_list.num_element;
        addMesh(o, *mesh1, 0);
        addMesh(o, *mesh2, offset);
        o.build(true);
        std::vector<Ring> faces;
        std::vector<FaceIndexCg> indexes;
        for (Face f : o.boundedFaces()) {
            const Ids& l = o.label(f);
            if (l.empty()) continue;
            auto second = std::lower_bound(l.begin(), l.end(), offset);
            indexes.push_back({firstBelow(l, offset), second != l.end() ? *second - offset : -1});
            faces.push_back(toRing(Overlay::outer(f)));
        }
        FaceOverlayInfo out{cgapi::makeFaces(faces), cgapi::alloc<FaceIndexCg>(indexes.size())};
        std::copy(indexes.begin(), indexes.end(), out.indices);
        return out;
    }, [&] { return FaceOverlayInfo{cgapi::makeFaces({}), cgapi::alloc<FaceIndexCg>(0)}; });
}

// Each face covered by at least one mesh lists, per mesh over it, the mesh's index and the
// element's index.
CGAPI FaceOverlayInfo2 MeshOverlayCompute(MeshCgList* meshes)
{
    return cgapi::guard([&] {
        Overlay o;
        std::vector<int> offsets;
        int offset = 0;
        for (int m = 0; meshes->meshes && m < meshes->num_meshes; m++) {
            offsets.push_back(offset);
            addMesh(o, meshes->meshes[m], offset);
            offset += meshes->meshes[m].element_list.num_element;
        }
        o.build(true);
        auto meshesOver = [&](const Ids& l) {
            std::vector<std::pair<int, int>> p;
            for (int id : l) {
                int m = (int)(std::upper_bound(offsets.begin(), offsets.end(), id) - offsets.begin()) - 1;
                if (p.empty() || p.back().first != m) p.push_back({m, id - offsets[m]});
            }
            return p;
        };
        return labelledFaces(o, meshesOver, [&](const Ids& l) { return meshesOver(l).front().first; });
    }, [&] { return makeInfo2({}, {}, {}); });
}

CGAPI FaceOverlayInfo2 MeshOverlayComputeWithPolygons(MeshCg* mesh, PolylineCgList* polygons)
{
    return cgapi::guard([&] {
        Overlay o;
        addMesh(o, *mesh, 0);
        return polygonFaces(o, *polygons, mesh->element_list.num_element);
    }, [&] { return makeInfo2({}, {}, {}); });
}

// The faces that the polygons cut each other into.
CGAPI FaceOverlayInfo2 GetPolygonFaces(PolylineCgList* polygons)
{
    return cgapi::guard([&] {
        Overlay o;
        return polygonFaces(o, *polygons, 0);
    }, [&] { return makeInfo2({}, {}, {}); });
}

// Pairs (i, j), i < j, of polygons whose interiors overlap; touching boundaries do not count.
CGAPI KeyValuePairCgList PolygonBatchIntersectionTest(FaceCgList* faces)
{
    return cgapi::guard([&] { return cgapi::makePairs(overlappingPairs(readRings(*faces))); },
                [&] { return cgapi::makePairs({}); });
}

// Pairs (polygon, group): the polygons of one group do not overlap each other. Each polygon, in
// input order, takes the lowest group that none of the polygons it overlaps holds yet.
CGAPI KeyValuePairCgList GetNonOverlappingPolygonGroups(PolylineCgList* polygons)
{
    return cgapi::guard([&] {
        std::vector<Ring> polys = readRings(*polygons);
        std::vector<std::set<int>> overlaps(polys.size());
        for (const auto& p : overlappingPairs(polys)) {
            overlaps[p.first].insert(p.second);
            overlaps[p.second].insert(p.first);
        }
        std::vector<int> group(polys.size(), -1);
        std::vector<std::pair<int, int>> out;
        for (std::size_t i = 0; i < polys.size(); i++) {
            std::set<int> taken;
            for (int j : overlaps[i])
                if (group[j] >= 0) taken.insert(group[j]);
            int g = 0;
            while (taken.count(g)) g++;
            group[i] = g;
            out.push_back({(int)i, g});
        }
        return cgapi::makePairs(out);
    }, [&] { return cgapi::makePairs({}); });
}

// What lies inside the master polygon and outside all the others.
CGAPI PolyHoleCgList BatchDifference(PolyHoleCg* master, PolyHoleCgList* minus)
{
    return cgapi::guard([&] {
        Overlay o;
        o.polyHoles(cgapi::read(*master), 0);
        for (int i = 0; minus->polyCgs && i < minus->num_poly; i++) o.polyHoles(cgapi::read(minus->polyCgs[i]), i + 1);
        o.build(false);
        return cgapi::makePolyHoles(o.regions([&](Face f) { const Ids& l = o.label(f); return l.size() == 1 && l[0] == 0; }));
    }, [&] { return cgapi::makePolyHoles({}); });
}

CGAPI void PolygonUnion(PolylineCgList* input, PolyHoleCgList* output)
{
    return cgapi::guard([&] {
        Overlay o;
        std::vector<Ring> polys = readRings(*input);
        for (std::size_t i = 0; i < polys.size(); i++) o.ring(polys[i], (int)i);
        o.build(false);
        *output = cgapi::makePolyHoles(o.regions([&](Face f) { return !o.label(f).empty(); }));
    }, [&] { *output = cgapi::makePolyHoles({}); });
}

// Intersection, difference or XOR of the two outer boundaries; holes are not used.
CGAPI void PolyBoolOp(PolyHoleCg* input1, PolyHoleCg* input2, int op, PolyHoleCgList* output)
{
    return cgapi::guard([&] {
        Overlay o;
        o.ring(cgapi::read(input1->Boundary), 0);
        o.ring(cgapi::read(input2->Boundary), 1);
        o.build(false);
        *output = cgapi::makePolyHoles(o.regions([&](Face f) {
            const Ids& l = o.label(f);
            bool a = std::count(l.begin(), l.end(), 0) > 0, b = std::count(l.begin(), l.end(), 1) > 0;
            return op == Intersection ? a && b : op == Difference ? a && !b : a != b;
        }));
    }, [&] { *output = cgapi::makePolyHoles({}); });
}

// The pieces of the polygon on the left (or right) of the line through the edge, seen along the
// edge's direction.
CGAPI PolyHoleCgList ClipPolygon(PolyHoleCg* poly, EdgeCg* line, int leftSide)
{
    return cgapi::guard([&] {
        cgapi::PolyHoles input = cgapi::read(*poly);
        Point a(line->first_point.x, line->first_point.y), b(line->second_point.x, line->second_point.y);
        if (a == b) return cgapi::makePolyHoles({});
        // The left half-plane, cut down to a box around the polygon and the line.
        double x0 = std::min(line->first_point.x, line->second_point.x), x1 = std::max(line->first_point.x, line->second_point.x);
        double y0 = std::min(line->first_point.y, line->second_point.y), y1 = std::max(line->first_point.y, line->second_point.y);
        for (const P2& p : input.outer) {
            x0 = std::min(x0, p.x); x1 = std::max(x1, p.x);
            y0 = std::min(y0, p.y); y1 = std::max(y1, p.y);
        }
        double margin = 1 + (x1 - x0) + (y1 - y0);
        Loop box{Point(x0 - margin, y0 - margin), Point(x1 + margin, y0 - margin), Point(x1 + margin, y1 + margin), Point(x0 - margin, y1 + margin)};
        K::Line_2 cutLine(a, b);
        Loop half;
        for (std::size_t i = 0; i < box.size(); i++) {
            const Point& p = box[i];
            const Point& q = box[(i + 1) % box.size()];
            bool pin = cutLine.has_on_positive_side(p), qin = cutLine.has_on_positive_side(q);
            if (pin) half.push_back(p);
            if (pin != qin) {
                auto x = CGAL::intersection(K::Segment_2(p, q), cutLine);
                if (x) {
                    if (const Point* ip = boost::get<Point>(&*x)) half.push_back(*ip);
                }
            }
        }
        Overlay o;
        o.polyHoles(input, 0);
        o.ring(half, 1);
        o.build(false);
        return cgapi::makePolyHoles(o.regions([&](Face f) {
            const Ids& l = o.label(f);
            bool in = std::count(l.begin(), l.end(), 0) > 0, left = std::count(l.begin(), l.end(), 1) > 0;
            return in && left == (leftSide != 0);
        }));
    }, [&] { return cgapi::makePolyHoles({}); });
}

// One ring that walks the boundary and every hole, each hole joined to the rest by a segment to
// the right from its rightmost vertex (walked there and back).
CGAPI PointCgList ConnectHoles(PolyHoleCg* poly)
{
    return cgapi::guard([&] {
        cgapi::PolyHoles input = cgapi::read(*poly);
        Overlay o;
        o.polyHoles(input, 0);
        o.build(false);
        auto in = [&](Face f) { return !o.label(f).empty(); };
        o.bridge(in, true);
        Loop best;
        K::FT bestArea = -1;
        for (Face f : o.boundedFaces()) {
            if (!in(f)) continue;
            Loop loop = Overlay::outer(f, true);
            K::FT a = CGAL::abs(signedArea(loop));
            if (a > bestArea) { best = loop; bestArea = a; }
        }
        return cgapi::makePoints(best.empty() ? input.outer : toRing(best));
    }, [&] { return cgapi::makePoints({}); });
}

// The area enclosed by the mesh edges XOR the holes, as polygons with holes.
CGAPI PolyHoleCgList ComputeXOR2D(PointCgList* boundaryPoints, EdgeIndexList* edges, FaceCgList* holes)
{
    return cgapi::guard([&] {
        std::vector<P3> points;
        for (int i = 0; boundaryPoints->points && i < boundaryPoints->num_points; i++)
            points.push_back({boundaryPoints->points[i].x, boundaryPoints->points[i].y, 0});
        Cells cells = meshCells(points, *edges);
        std::vector<Ring> cut = readRings(*holes);
        Overlay o;
        for (const auto& rings : cells.rings)
            for (const Loop& l : rings) o.ring(l, 0);
        for (std::size_t h = 0; h < cut.size(); h++) o.ring(cut[h], 1 + (int)h);
        o.build(false);
        return cgapi::makePolyHoles(o.regions([&](Face f) {
            const Ids& l = o.label(f);
            bool mesh = !l.empty() && l[0] == 0;
            bool hole = !l.empty() && l.back() > 0;
            return mesh != hole;
        }));
    }, [&] { return cgapi::makePolyHoles({}); });
}

CGAPI PolylineCgList SnapRoundSegments(SnapRoundingOptionArg arg, EdgeCgList* edges)
{
    SnapRoundingOption option = unpack(arg);
    return cgapi::guard([&] {
        std::vector<Segment> segments = readEdges(*edges);
        std::vector<Ring> out;
        if (option.PixelSize > 0) {
            for (const Loop& l : snapRound(option, segments)) {
                Ring r;
                for (const Point& p : l) r.push_back(toP2(p));
                out.push_back(r);
            }
        } else {
            for (const Segment& s : segments) out.push_back(Ring{toP2(s.source()), toP2(s.target())});
        }
        return cgapi::makePolylines(out);
    }, [&] { return cgapi::makePolylines({}); });
}

// The bounded faces that the snap-rounded segments enclose.
CGAPI FaceCgList FaceGeneration(SnapRoundingOptionArg arg, EdgeCgList* edges)
{
    SnapRoundingOption option = unpack(arg);
    return cgapi::guard([&] {
        std::vector<Segment> segments = readEdges(*edges);
        Overlay o;
        if (option.PixelSize > 0) {
            for (const Loop& l : snapRound(option, segments))
                for (std::size_t i = 0; i + 1 < l.size(); i++) o.segment(l[i], l[i + 1], -1);
        } else {
            for (const Segment& s : segments) o.segment(s.source(), s.target(), -1);
        }
        o.build(true);
        return cgapi::makeFaces(faceRings(o, false));
    }, [&] { return cgapi::makeFaces({}); });
}

// The bounded faces that the segments enclose, dangling segments left out and each run of
// collinear edges made one edge.
CGAPI FaceCgList FaceGeneration2(EdgeCgList* edges)
{
    return cgapi::guard([&] {
        Overlay o;
        for (const Segment& s : readEdges(*edges)) o.segment(s.source(), s.target(), -1);
        o.build(true);
        return cgapi::makeFaces(faceRings(o, true));
    }, [&] { return cgapi::makeFaces({}); });
}

CGAPI FaceCg3DList ComputeOverlay(PointCg3DList* points, FaceCg* platform, double gridSize)
{
    return cgapi::guard([&] { return cgapi::makeFaces3D(terrainOverlay(*points, {cgapi::read(*platform)}, gridSize)[0]); },
                [&] { return cgapi::makeFaces3D({}); });
}

CGAPI FaceCg3DJaggedList ComputeOverlay2(PointCg3DList* points, FaceCgList* platforms, double gridSize)
{
    return cgapi::guard([&] { return makeJagged(terrainOverlay(*points, readRings(*platforms), gridSize)); },
                [&] { return makeJagged({}); });
}

CGAPI FaceCg3DList ComputePolySetOpArr(PointCg3DList* meshPoints, EdgeIndexList* edges, FaceCgList* platforms, int op)
{
    return cgapi::guard([&] { return cgapi::makeFaces3D(meshPieces(*meshPoints, *edges, *platforms, op, false)[0]); },
                [&] { return cgapi::makeFaces3D({}); });
}

CGAPI FaceCg3DList ComputeXOR(PointCg3DList* meshPoints, EdgeIndexList* edges, FaceCgList* platforms)
{
    return ComputePolySetOpArr(meshPoints, edges, platforms, Xor);
}

CGAPI FaceCg3DList ComputeIntersection(PointCg3DList* meshPoints, EdgeIndexList* edges, FaceCgList* platforms)
{
    return ComputePolySetOpArr(meshPoints, edges, platforms, Intersection);
}

CGAPI FaceCg3DJaggedList ComputeOverlayMesh(PointCg3DList* meshPoints, EdgeIndexList* edges, FaceCgList* platforms)
{
    return cgapi::guard([&] { return makeJagged(meshPieces(*meshPoints, *edges, *platforms, Intersection, true)); },
                [&] { return makeJagged({}); });
}
