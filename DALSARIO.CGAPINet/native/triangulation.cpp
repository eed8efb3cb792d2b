// DALSARIO.CGAPI: triangulations. Alpha shapes, point clustering, Delaunay triangulation,
// constrained meshing of polygons, generated surfaces and the interpolation they use.
#include "cgapi.h"

#include <CGAL/Exact_predicates_inexact_constructions_kernel.h>
#include <CGAL/Alpha_shape_2.h>
#include <CGAL/Alpha_shape_face_base_2.h>
#include <CGAL/Alpha_shape_vertex_base_2.h>
#include <CGAL/Constrained_Delaunay_triangulation_2.h>
#include <CGAL/Delaunay_triangulation_2.h>
#include <CGAL/Interpolation_gradient_fitting_traits_2.h>
#include <CGAL/Projection_traits_xy_3.h>
#include <CGAL/Triangulation_face_base_with_info_2.h>
#include <CGAL/Triangulation_vertex_base_with_info_2.h>
#include <CGAL/convex_hull_2.h>
#include <CGAL/grid_simplify_point_set.h>
#include <CGAL/interpolation_functions.h>
#include <CGAL/natural_neighbor_coordinates_2.h>
#include <CGAL/sibson_gradient_fitting.h>

#include <cmath>
#include <functional>
#include <map>

using cgapi::P2;
using cgapi::P3;
using cgapi::Ring;
using cgapi::Ring3;

namespace {

typedef CGAL::Exact_predicates_inexact_constructions_kernel K;
typedef K::Point_2 Point;

// Alpha shapes: the handle keeps the shape, its finite faces in the order handed out, the alpha
// spectrum and the buffer of the last classification.
typedef CGAL::Alpha_shape_vertex_base_2<K> Alpha_vb;
typedef CGAL::Alpha_shape_face_base_2<K> Alpha_fb;
typedef CGAL::Triangulation_data_structure_2<Alpha_vb, Alpha_fb> Alpha_tds;
typedef CGAL::Alpha_shape_2<CGAL::Delaunay_triangulation_2<K, Alpha_tds>> Alpha_shape;

struct AlphaState {
    Alpha_shape shape;
    std::vector<Alpha_shape::Face_handle> faces;
    std::vector<double> levels;
    std::vector<int> classes;
};

AlphaShapeClassificationTypeCgList classify(AlphaShapeCg* handle, double alpha)
{
    AlphaState* s = handle ? static_cast<AlphaState*>(handle->AlphaShape) : nullptr;
    if (!s) return {0, nullptr};
    s->shape.set_alpha(alpha);
    s->classes.clear();
    for (const auto& f : s->faces) s->classes.push_back((int)s->shape.classify(f));
    return {(int)s->classes.size(), s->classes.data()};
}

// A constrained Delaunay triangulation whose faces know how deep inside the constraints they lie:
// odd depth is inside the domain (inside the boundary, outside the holes).
struct Depth { int depth = -1; };
typedef CGAL::Triangulation_vertex_base_2<K> Cdt_vb;
typedef CGAL::Constrained_triangulation_face_base_2<K, CGAL::Triangulation_face_base_with_info_2<Depth, K>> Cdt_fb;
typedef CGAL::Constrained_Delaunay_triangulation_2<K, CGAL::Triangulation_data_structure_2<Cdt_vb, Cdt_fb>,
                                                   CGAL::Exact_intersections_tag> Cdt;

bool inDomain(const Cdt::Face_handle& f) { return f->info().depth % 2 == 1; }

void markDomains(Cdt& cdt)
{
    for (auto f = cdt.all_faces_begin(); f != cdt.all_faces_end(); ++f) f->info().depth = -1;
    std::list<Cdt::Edge> border;
    auto flood = [&](Cdt::Face_handle start, int depth) {
        std::list<Cdt::Face_handle> queue{start};
        while (!queue.empty()) {
            Cdt::Face_handle f = queue.front();
            queue.pop_front();
            if (f->info().depth != -1) continue;
            f->info().depth = depth;
            for (int i = 0; i < 3; i++) {
                Cdt::Face_handle n = f->neighbor(i);
                if (n->info().depth != -1) continue;
                if (cdt.is_constrained(Cdt::Edge(f, i))) border.push_back(Cdt::Edge(f, i));
                else queue.push_back(n);
            }
        }
    };
    flood(cdt.infinite_face(), 0);
    while (!border.empty()) {
        Cdt::Edge e = border.front();
        border.pop_front();
        Cdt::Face_handle n = e.first->neighbor(e.second);
        if (n->info().depth == -1) flood(n, e.first->info().depth + 1);
    }
}

// A ring as constraints, its edges cut into pieces no longer than step.
void constrain(Cdt& cdt, const Ring& ring, double step)
{
    for (std::size_t i = 0; ring.size() > 1 && i < ring.size(); i++) {
        const P2& a = ring[i];
        const P2& b = ring[(i + 1) % ring.size()];
        double len = std::hypot(b.x - a.x, b.y - a.y);
        if (len == 0) continue;
        int pieces = step > 0 ? std::max(1, (int)std::ceil(len / step)) : 1;
        Point prev(a.x, a.y);
        for (int k = 1; k <= pieces; k++) {
            Point next = k == pieces ? Point(b.x, b.y) : Point(a.x + (b.x - a.x) * k / pieces, a.y + (b.y - a.y) * k / pieces);
            cdt.insert_constraint(prev, next);
            prev = next;
        }
    }
}

// The polygon with holes as the domain, its rings cut at step.
void constrain(Cdt& cdt, const cgapi::PolyHoles& poly, double step)
{
    constrain(cdt, poly.outer, step);
    for (const Ring& h : poly.holes) constrain(cdt, h, step);
    markDomains(cdt);
}

// Points of a square grid of the given step inside the domain, kept half a step away from the
// vertices and the constrained edges near them.
void addGrid(Cdt& cdt, double step)
{
    if (!(step > 0) || cdt.dimension() < 2) return;
    double x0 = 1e300, y0 = 1e300, x1 = -1e300, y1 = -1e300;
    for (auto v = cdt.finite_vertices_begin(); v != cdt.finite_vertices_end(); ++v) {
        x0 = std::min(x0, v->point().x()); x1 = std::max(x1, v->point().x());
        y0 = std::min(y0, v->point().y()); y1 = std::max(y1, v->point().y());
    }
    double minSq = 0.25 * step * step;
    std::vector<Point> grid;
    Cdt::Face_handle hint;
    for (double x = x0 + step; x < x1; x += step) {
        for (double y = y0 + step; y < y1; y += step) {
            Point p(x, y);
            Cdt::Face_handle f = cdt.locate(p, hint);
            hint = f;
            if (cdt.is_infinite(f) || !inDomain(f)) continue;
            bool clear = true;
            for (int i = 0; i < 3 && clear; i++) {
                if (CGAL::squared_distance(p, f->vertex(i)->point()) < minSq) clear = false;
                Cdt::Face_handle n = f->neighbor(i);
                for (Cdt::Face_handle g : {f, n})
                    for (int j = 0; j < 3 && clear && !cdt.is_infinite(g); j++)
                        if (g->is_constrained(j) &&
                            CGAL::squared_distance(p, cdt.segment(g, j)) < minSq) clear = false;
            }
            if (clear) grid.push_back(p);
        }
    }
    cdt.insert(grid.begin(), grid.end());
    markDomains(cdt);
}

MeshCg meshOf(Cdt& cdt, const std::function<double(const Point&)>& z)
{
    std::map<Cdt::Vertex_handle, int> index;
    std::vector<P3> points;
    std::vector<ElementCg> elements;
    for (auto f = cdt.finite_faces_begin(); f != cdt.finite_faces_end(); ++f) {
        if (!inDomain(f)) continue;
        int v[3];
        for (int i = 0; i < 3; i++) {
            Cdt::Vertex_handle h = f->vertex(i);
            auto it = index.find(h);
            if (it == index.end()) {
                it = index.insert({h, (int)points.size()}).first;
                points.push_back({h->point().x(), h->point().y(), z(h->point())});
            }
            v[i] = it->second;
        }
        elements.push_back({v[0], v[1], v[2]});
    }
    MeshCg out{};
    out.point_list = cgapi::makePoints3D(points);
    out.element_list = ElementCgList{(int)elements.size(), cgapi::alloc<ElementCg>(elements.size())};
    std::copy(elements.begin(), elements.end(), out.element_list.elements);
    return out;
}

// Heights from scattered points, by InterpolationTechnique: LINEAR (the Delaunay triangle's
// plane), NEAREST (the nearest point), CUBIC (Sibson's C1 natural-neighbour interpolation with
// fitted gradients) and V4 (the biharmonic spline through every point). Outside the points'
// convex hull, and where Sibson's method lacks gradients, LINEAR and CUBIC fall back to the
// nearest point and to LINEAR.
class Interpolator {
    typedef CGAL::Triangulation_vertex_base_with_info_2<double, K> Vb;
    typedef CGAL::Delaunay_triangulation_2<K, CGAL::Triangulation_data_structure_2<Vb>> Dt;
    typedef CGAL::Interpolation_gradient_fitting_traits_2<K> Traits;
    typedef std::map<Point, double, K::Less_xy_2> Values;
    typedef std::map<Point, K::Vector_2, K::Less_xy_2> Gradients;

public:
    enum Technique { Linear = 0, Nearest = 1, Cubic = 2, V4 = 3 };

    Interpolator(const std::vector<P3>& data, int technique) : technique_(technique)
    {
        for (const P3& p : data)
            if (values_.insert({Point(p.x, p.y), p.z}).second) points_.push_back(p);
        for (const P3& p : points_) dt_.insert(Point(p.x, p.y))->info() = p.z;
        if (technique_ == Cubic && dt_.dimension() == 2)
            CGAL::sibson_gradient_fitting_nn_2(dt_, std::inserter(gradients_, gradients_.begin()),
                                               CGAL::Data_access<Values>(values_), Traits());
        if (technique_ == V4) solveV4();
    }

    double at(double x, double y) const
    {
        if (points_.empty()) return 0;
        Point p(x, y);
        if (technique_ == Nearest || dt_.dimension() < 2) return dt_.nearest_vertex(p)->info();
        if (technique_ == V4) {
            double z = 0;
            for (std::size_t j = 0; j < points_.size(); j++) z += weights_[j] * green(x - points_[j].x, y - points_[j].y);
            return z;
        }
        if (technique_ == Cubic) {
            std::vector<std::pair<Point, double>> coords;
            auto nn = CGAL::natural_neighbor_coordinates_2(dt_, p, std::back_inserter(coords));
            if (nn.third && !coords.empty() && nn.second > 0) {
                auto z = CGAL::sibson_c1_interpolation_square(coords.begin(), coords.end(), nn.second, p,
                                                              CGAL::Data_access<Values>(values_),
                                                              CGAL::Data_access<Gradients>(gradients_), Traits());
                if (z.second) return z.first;
            }
        }
        Dt::Face_handle f = dt_.locate(p);
        if (dt_.is_infinite(f)) return dt_.nearest_vertex(p)->info();
        const Point &a = f->vertex(0)->point(), &b = f->vertex(1)->point(), &c = f->vertex(2)->point();
        double area = CGAL::area(a, b, c);
        double wa = CGAL::area(p, b, c) / area, wb = CGAL::area(a, p, c) / area;
        return wa * f->vertex(0)->info() + wb * f->vertex(1)->info() + (1 - wa - wb) * f->vertex(2)->info();
    }

private:
    static double green(double dx, double dy)
    {
        double r2 = dx * dx + dy * dy;
        return r2 > 0 ? r2 * (0.5 * std::log(r2) - 1) : 0;
    }

    // Weights w with sum_j w_j g(|p_i - p_j|) = z_i, g(r) = r^2 (ln r - 1), by Gaussian elimination.
    void solveV4()
    {
        std::size_t n = points_.size();
        std::vector<double> a(n * n), w(n);
        for (std::size_t i = 0; i < n; i++) {
            w[i] = points_[i].z;
            for (std::size_t j = 0; j < n; j++)
                a[i * n + j] = green(points_[i].x - points_[j].x, points_[i].y - points_[j].y);
        }
        for (std::size_t c = 0; c < n; c++) {
            std::size_t pivot = c;
            for (std::size_t r = c + 1; r < n; r++)
                if (std::abs(a[r * n + c]) > std::abs(a[pivot * n + c])) pivot = r;
            if (a[pivot * n + c] == 0) continue;
            for (std::size_t k = 0; k < n; k++) std::swap(a[c * n + k], a[pivot * n + k]);
            std::swap(w[c], w[pivot]);
            for (std::size_t r = c + 1; r < n; r++) {
                double m = a[r * n + c] / a[c * n + c];
                for (std::size_t k = c; k < n; k++) a[r * n + k] -= m * a[c * n + k];
                w[r] -= m * w[c];
            }
        }
        for (std::size_t c = n; c-- > 0;) {
            for (std::size_t k = c + 1; k < n; k++) w[c] -= a[c * n + k] * w[k];
            w[c] = a[c * n + c] != 0 ? w[c] / a[c * n + c] : 0;
        }
        weights_ = w;
    }

    int technique_;
    std::vector<P3> points_;
    Values values_;
    Gradients gradients_;
    Dt dt_;
    std::vector<double> weights_;
};

// A surface over the domain: the data points, the boundary cut at step and a grid of step inside,
// each vertex at its data height or at the interpolated one.
MeshCg surface(Cdt& cdt, const std::vector<P3>& data, int technique, double step)
{
    std::vector<Point> inside;
    std::map<Point, double, K::Less_xy_2> exact;
    for (const P3& p : data) {
        Point q(p.x, p.y);
        Cdt::Face_handle f = cdt.locate(q);
        exact.insert({q, p.z});
        if (!cdt.is_infinite(f) && inDomain(f)) inside.push_back(q);
    }
    cdt.insert(inside.begin(), inside.end());
    markDomains(cdt);
    addGrid(cdt, step);
    Interpolator interpolator(data, technique);
    return meshOf(cdt, [&](const Point& p) {
        auto it = exact.find(p);
        return it != exact.end() ? it->second : interpolator.at(p.x(), p.y());
    });
}

Ring readRing(const FaceCg& face) { return cgapi::read(face); }

}  // namespace

namespace cgapi {

std::vector<P3> clusterPoints(std::vector<P3> points, double gridSize)
{
    if (!(gridSize > 0) || !std::isfinite(gridSize)) return points;
    std::vector<K::Point_3> p;
    for (const P3& q : points) p.push_back(K::Point_3(q.x, q.y, q.z));
    p.erase(CGAL::grid_simplify_point_set(p, gridSize), p.end());
    std::vector<P3> out;
    for (const K::Point_3& q : p) out.push_back({q.x(), q.y(), q.z()});
    return out;
}

std::vector<Ring3> delaunayTriangles(const std::vector<P3>& points, double gridSize)
{
    typedef CGAL::Delaunay_triangulation_2<CGAL::Projection_traits_xy_3<K>> Dt;
    std::vector<K::Point_3> p;
    for (const P3& q : clusterPoints(points, gridSize)) p.push_back(K::Point_3(q.x, q.y, q.z));
    Dt dt(p.begin(), p.end());
    std::vector<Ring3> out;
    for (auto f = dt.finite_faces_begin(); f != dt.finite_faces_end(); ++f) {
        Ring3 tri;
        for (int i = 0; i < 3; i++) {
            const K::Point_3& q = f->vertex(i)->point();
            tri.push_back({q.x(), q.y(), q.z()});
        }
        out.push_back(tri);
    }
    return out;
}

}  // namespace cgapi

// Builds the alpha shape of the points, hands out its Delaunay faces and its alpha spectrum, and
// returns the optimal alpha: the smallest whose shape is one component holding every point.
CGAPI double AlphaShapes_Init(PointCgList* points, int mode, AlphaShapeCg* handle, FaceCgList* faces, DoubleCgList* levels)
{
    return cgapi::guard([&] {
        std::vector<Point> p;
        for (const P2& q : cgapi::read(*points)) p.push_back(Point(q.x, q.y));
        AlphaState* s = new AlphaState();
        s->shape.set_mode(mode == 1 ? Alpha_shape::REGULARIZED : Alpha_shape::GENERAL);
        s->shape.make_alpha_shape(p.begin(), p.end());
        std::vector<Ring> rings;
        for (auto f = s->shape.finite_faces_begin(); f != s->shape.finite_faces_end(); ++f) {
            s->faces.push_back(f);
            Ring tri;
            for (int i = 0; i < 3; i++) tri.push_back({f->vertex(i)->point().x(), f->vertex(i)->point().y()});
            rings.push_back(tri);
        }
        for (auto a = s->shape.alpha_begin(); a != s->shape.alpha_end(); ++a) s->levels.push_back(*a);
        auto optimal = s->shape.find_optimal_alpha(1);
        double alpha = optimal != s->shape.alpha_end() ? *optimal : s->levels.empty() ? 0 : s->levels.back();
        *faces = cgapi::makeFaces(rings);
        *levels = cgapi::makeDoubles(s->levels);
        *handle = AlphaShapeCg{(int)s->faces.size(), s};
        return alpha;
    }, [&] {
        *faces = cgapi::makeFaces({});
        *levels = cgapi::makeDoubles({});
        *handle = AlphaShapeCg{0, nullptr};
        return -1.0;
    });
}

// The class (EXTERIOR, SINGULAR, REGULAR, INTERIOR) of every face at the alpha; the list is owned
// by the handle and stays valid until the next call with it.
CGAPI AlphaShapeClassificationTypeCgList AlphaShapes_ComputeAlpha(AlphaShapeCg* handle, double alpha)
{
    return cgapi::guard([&] { return classify(handle, alpha); },
                        [&] { return AlphaShapeClassificationTypeCgList{0, nullptr}; });
}

// As AlphaShapes_ComputeAlpha, at the alpha of the spectrum with this index; an index outside
// the spectrum gives no faces.
CGAPI AlphaShapeClassificationTypeCgList AlphaShapes_ComputeAlpha2(AlphaShapeCg* handle, int index)
{
    AlphaState* s = handle ? static_cast<AlphaState*>(handle->AlphaShape) : nullptr;
    if (!s || index < 0 || index >= (int)s->levels.size()) return {0, nullptr};
    return AlphaShapes_ComputeAlpha(handle, s->levels[index]);
}

CGAPI void AlphaShapes_Dispose(AlphaShapeCg* handle)
{
    if (!handle) return;
    delete static_cast<AlphaState*>(handle->AlphaShape);
    *handle = AlphaShapeCg{0, nullptr};
}

// One point per occupied cell of a grid of gridSize (CGAL's grid simplification).
CGAPI PointCg3DList ClusterPointOperation(PointCg3DList* points, double gridSize)
{
    return cgapi::guard([&] { return cgapi::makePoints3D(cgapi::clusterPoints(cgapi::read(*points), gridSize)); },
                        [&] { return cgapi::makePoints3D({}); });
}

CGAPI FaceCg3DList DelaunayTriangulation(PointCg3DList* points, double gridSize)
{
    return cgapi::guard([&] { return cgapi::makeFaces3D(cgapi::delaunayTriangles(cgapi::read(*points), gridSize)); },
                        [&] { return cgapi::makeFaces3D({}); });
}

// Constrained Delaunay triangles of the polygons' edges that lie inside any of the polygons.
CGAPI FaceCgList MeshPolygonCDT(FaceCgList* polygons)
{
    return cgapi::guard([&] {
        std::vector<Ring> rings;
        Cdt cdt;
        for (int i = 0; polygons->faces && i < polygons->num_faces; i++) {
            rings.push_back(readRing(polygons->faces[i]));
            constrain(cdt, rings.back(), 0);
        }
        std::vector<Ring> out;
        for (auto f = cdt.finite_faces_begin(); f != cdt.finite_faces_end(); ++f) {
            Point c = CGAL::centroid(cdt.triangle(f));
            bool in = false;
            for (const Ring& r : rings) in = in || (r.size() > 2 && cgapi::inside(r, c.x(), c.y()));
            if (!in) continue;
            Ring tri;
            for (int i = 0; i < 3; i++) tri.push_back({f->vertex(i)->point().x(), f->vertex(i)->point().y()});
            out.push_back(tri);
        }
        return cgapi::makeFaces(out);
    }, [&] { return cgapi::makeFaces({}); });
}

// A triangle mesh (at z = 0) of the polygon with holes: its boundary cut at gridStep and a grid of
// gridStep inside.
CGAPI MeshCg GenPolyWithOpening(double gridStep, PolyHoleCg* polyHole)
{
    return cgapi::guard([&] {
        Cdt cdt;
        constrain(cdt, cgapi::read(*polyHole), gridStep);
        addGrid(cdt, gridStep);
        return meshOf(cdt, [](const Point&) { return 0.0; });
    }, [&] { return MeshCg{}; });
}

// A surface over the convex hull of the points that passes through each of them.
CGAPI MeshCg Gen3DSurface(double gridStep, PointCg3DList* data, int technique)
{
    return cgapi::guard([&] {
        std::vector<P3> points = cgapi::read(*data);
        std::vector<Point> xy, hull;
        for (const P3& p : points) xy.push_back(Point(p.x, p.y));
        CGAL::convex_hull_2(xy.begin(), xy.end(), std::back_inserter(hull));
        Ring ring;
        for (const Point& p : hull) ring.push_back({p.x(), p.y()});
        Cdt cdt;
        if (ring.size() > 2) constrain(cdt, ring, gridStep);
        markDomains(cdt);
        return surface(cdt, points, technique, gridStep);
    }, [&] { return MeshCg{}; });
}

// A surface over the polygon with holes that passes through the points inside it.
CGAPI MeshCg Gen3DSurfaceWithOpening(double gridStep, PointCg3DList* data, PolyHoleCg* polyHole, int technique)
{
    return cgapi::guard([&] {
        Cdt cdt;
        constrain(cdt, cgapi::read(*polyHole), gridStep);
        return surface(cdt, cgapi::read(*data), technique, gridStep);
    }, [&] { return MeshCg{}; });
}

CGAPI DoubleCgList Interpolate(PointCg3DList* data, int technique, PointCgList* query)
{
    return cgapi::guard([&] {
        Interpolator interpolator(cgapi::read(*data), technique);
        std::vector<double> out;
        for (int i = 0; query->points && i < query->num_points; i++) {
            const PointCg& q = query->points[i];
            out.push_back(std::isfinite(q.x) && std::isfinite(q.y) ? interpolator.at(q.x, q.y) : NAN);
        }
        return cgapi::makeDoubles(out);
    }, [&] { return cgapi::makeDoubles({}); });
}
