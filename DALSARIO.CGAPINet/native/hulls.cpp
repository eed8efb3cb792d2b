// DALSARIO.CGAPI: convex hulls, minimum bounding rectangles, convex partitions and linear
// programs.
#include "cgapi.h"

#include <CGAL/Exact_predicates_inexact_constructions_kernel.h>
#include <CGAL/Gmpzf.h>
#include <CGAL/Partition_traits_2.h>
#include <CGAL/Polygon_2.h>
#include <CGAL/QP_functions.h>
#include <CGAL/QP_models.h>
#include <CGAL/Surface_mesh.h>
#include <CGAL/convex_hull_2.h>
#include <CGAL/convex_hull_3.h>
#include <CGAL/min_quadrilateral_2.h>
#include <CGAL/partition_2.h>

#include <cmath>
#include <list>
#include <map>

using cgapi::P2;
using cgapi::P3;
using cgapi::Ring;

namespace {

typedef CGAL::Exact_predicates_inexact_constructions_kernel K;
typedef K::Point_2 Point;

std::vector<Point> points2(const std::vector<P2>& in)
{
    std::vector<Point> out;
    for (const P2& p : in) out.push_back(Point(p.x, p.y));
    return out;
}

std::vector<P2> hull2(const std::vector<P2>& in)
{
    std::vector<Point> p = points2(in), hull;
    CGAL::convex_hull_2(p.begin(), p.end(), std::back_inserter(hull));
    std::vector<P2> out;
    for (const Point& q : hull) out.push_back({q.x(), q.y()});
    return out;
}

double area(const std::vector<P2>& ring)
{
    double a = 0;
    for (std::size_t i = 0; i < ring.size(); i++) {
        const P2& p = ring[i];
        const P2& q = ring[(i + 1) % ring.size()];
        a += p.x * q.y - q.x * p.y;
    }
    return a / 2;
}

// The ring without repeated consecutive points, counterclockwise.
Ring cleanCounterclockwise(Ring ring)
{
    Ring out;
    for (const P2& p : ring)
        if (out.empty() || out.back().x != p.x || out.back().y != p.y) out.push_back(p);
    while (out.size() > 1 && out.front().x == out.back().x && out.front().y == out.back().y) out.pop_back();
    if (area(out) < 0) std::reverse(out.begin(), out.end());
    return out;
}

// Each piece of an optimal convex partition (Greene's algorithm, a near-optimal one by
// Hertel-Mehlhorn above 64 vertices, where the optimum gets slow); a polygon that is not simple
// is its own single piece.
std::vector<Ring> convexPieces(const Ring& input)
{
    typedef CGAL::Partition_traits_2<K> Traits;
    Ring ring = cleanCounterclockwise(input);
    Traits::Polygon_2 polygon;
    for (const P2& p : ring) polygon.push_back(Traits::Point_2(p.x, p.y));
    if (ring.size() < 3 || !polygon.is_simple() || polygon.area() == 0) return {ring};
    std::list<Traits::Polygon_2> parts;
    if (ring.size() <= 64)
        CGAL::optimal_convex_partition_2(polygon.vertices_begin(), polygon.vertices_end(), std::back_inserter(parts));
    else
        CGAL::approx_convex_partition_2(polygon.vertices_begin(), polygon.vertices_end(), std::back_inserter(parts));
    std::vector<Ring> out;
    for (const auto& part : parts) {
        Ring r;
        for (auto v = part.vertices_begin(); v != part.vertices_end(); ++v) r.push_back({v->x(), v->y()});
        out.push_back(r);
    }
    return out;
}

}  // namespace

// The triangles of the points' 3D convex hull, as indexes into the points, and its volume.
CGAPI ElementCgList ConvexHull(PointCg3DList* data, double* volume)
{
    *volume = 0;
    return cgapi::guard([&] {
        typedef CGAL::Surface_mesh<K::Point_3> Mesh;
        std::vector<K::Point_3> points;
        std::map<K::Point_3, int> index;
        for (int i = 0; data->points && i < data->num_points; i++) {
            const PointCg3D& d = data->points[i];
            if (!std::isfinite(d.x) || !std::isfinite(d.y) || !std::isfinite(d.z)) continue;
            K::Point_3 p(d.x, d.y, d.z);
            points.push_back(p);
            index.insert({p, i});
        }
        Mesh mesh;
        CGAL::convex_hull_3(points.begin(), points.end(), mesh);
        std::vector<ElementCg> triangles;
        double sixfold = 0;
        for (Mesh::Face_index f : mesh.faces()) {
            std::vector<K::Point_3> corners;
            for (Mesh::Vertex_index v : CGAL::vertices_around_face(mesh.halfedge(f), mesh)) corners.push_back(mesh.point(v));
            for (std::size_t k = 1; k + 1 < corners.size(); k++) {
                triangles.push_back({index[corners[0]], index[corners[k]], index[corners[k + 1]]});
                sixfold += CGAL::to_double(CGAL::determinant(corners[0] - CGAL::ORIGIN, corners[k] - CGAL::ORIGIN, corners[k + 1] - CGAL::ORIGIN));
            }
        }
        *volume = std::abs(sixfold) / 6;
        ElementCgList out{(int)triangles.size(), cgapi::alloc<ElementCg>(triangles.size())};
        std::copy(triangles.begin(), triangles.end(), out.elements);
        return out;
    }, [&] { return ElementCgList{0, cgapi::alloc<ElementCg>(0)}; });
}

// The 2D convex hull, counterclockwise, and its area.
CGAPI PointCgList ConvexHullD(PointCgList* data, double* hullArea)
{
    *hullArea = 0;
    return cgapi::guard([&] {
        std::vector<P2> hull = hull2(cgapi::read(*data));
        *hullArea = area(hull);
        return cgapi::makePoints(hull);
    }, [&] { return cgapi::makePoints({}); });
}

// The rectangle of least area around the polygon (CGAL's rotating calipers on its convex hull).
// The result lives in a buffer of the calling thread until its next call here.
CGAPI PolylineCg MinimumAreaBoundingBox(PolylineCg* polygon)
{
    static thread_local std::vector<PointCg> buffer;
    buffer.clear();
    cgapi::guard([&] {
        std::vector<P2> hull = hull2(cgapi::read(*polygon));
        std::vector<Point> p = points2(hull), rectangle;
        if (p.size() > 2) CGAL::min_rectangle_2(p.begin(), p.end(), std::back_inserter(rectangle));
        else rectangle = p;
        for (const Point& q : rectangle) buffer.push_back({q.x(), q.y()});
    }, [&] { buffer.clear(); });
    return PolylineCg{(int)buffer.size(), buffer.data()};
}

// The convex pieces of every polygon, flat, with the number of pieces of each polygon.
CGAPI PolygonPartitionList GetOptimalConvexApproximation(PolylineCgList* polygons)
{
    return cgapi::guard([&] {
        std::vector<Ring> pieces;
        std::vector<int> counts;
        for (int i = 0; polygons->polylines && i < polygons->num_lines; i++) {
            std::vector<Ring> p = convexPieces(cgapi::read(polygons->polylines[i]));
            counts.push_back((int)p.size());
            pieces.insert(pieces.end(), p.begin(), p.end());
        }
        PolygonPartitionList out{(int)counts.size(), cgapi::alloc<int>(counts.size()), cgapi::makeFaces(pieces)};
        std::copy(counts.begin(), counts.end(), out.input_partition_count);
        return out;
    }, [&] { return PolygonPartitionList{0, cgapi::alloc<int>(0), cgapi::makeFaces({})}; });
}

// Minimises f.x subject to eqMatrix x = eqVector, ineqMatrix x <= ineqVector and
// lower <= x <= upper, exactly (CGAL's QP solver over Gmpzf). A missing or infinite bound leaves the
// variable free on that side. state is CGAL's Quadratic_program_status (QP_OPTIMAL = 3); the values
// are zero unless the program is optimal.
CGAPI LinearProgOutput LinearProgramSolve(DoubleCgList* f, DoubleCgMatrix* eqMatrix, DoubleCgList* eqVector,
                                          DoubleCgMatrix* ineqMatrix, DoubleCgList* ineqVector,
                                          DoubleCgList* lower, DoubleCgList* upper)
{
    int n = f->num_double;
    auto at = [](const DoubleCgList* l, int i) { return l && l->doubles && i < l->num_double ? l->doubles[i] : 0.0; };
    return cgapi::guard([&] {
        CGAL::Quadratic_program<double> lp(CGAL::SMALLER, false, 0, false, 0);
        for (int j = 0; j < n; j++) lp.set_c(j, at(f, j));
        int row = 0;
        auto rows = [&](const DoubleCgMatrix* m, const DoubleCgList* b, CGAL::Comparison_result relation) {
            for (int i = 0; m && m->rows && i < m->num_rows; i++, row++) {
                for (int j = 0; j < m->rows[i].num_double; j++)
                    if (at(&m->rows[i], j) != 0) lp.set_a(j, row, at(&m->rows[i], j));
                lp.set_b(row, at(b, i));
                lp.set_r(row, relation);
            }
        };
        rows(eqMatrix, eqVector, CGAL::EQUAL);
        rows(ineqMatrix, ineqVector, CGAL::SMALLER);
        for (int j = 0; j < n; j++) {
            if (lower && j < lower->num_double && std::isfinite(at(lower, j))) lp.set_l(j, true, at(lower, j));
            if (upper && j < upper->num_double && std::isfinite(at(upper, j))) lp.set_u(j, true, at(upper, j));
        }
        CGAL::Quadratic_program_solution<CGAL::Gmpzf> s = CGAL::solve_linear_program(lp, CGAL::Gmpzf());
        std::vector<double> values(n, 0.0);
        double value = 0;
        if (s.is_optimal()) {
            value = CGAL::to_double(s.objective_value());
            int j = 0;
            for (auto v = s.variable_values_begin(); v != s.variable_values_end() && j < n; ++v, ++j) values[j] = CGAL::to_double(*v);
        }
        return LinearProgOutput{(int)s.status(), value, cgapi::makeDoubles(values)};
    }, [&] { return LinearProgOutput{CGAL::QP_INFEASIBLE, 0, cgapi::makeDoubles(std::vector<double>(n, 0.0))}; });
}
