// DALSARIO.BoostGraph: the product's native graph library, over Boost Graph (Debian's
// libboost-graph-dev, header-only parts). Written from the structs that its DllImport callers
// marshal: 026 Boost/Edge.cs (FindConnectedComponents, FreeVertGroup) and 018
// CycleCombine/CycleCombineHelperStructs.cs (PlanarFaceTraversal, FreeEdgeList, FreeCycleList,
// fnBoostGraph). Mono loads it as libDALSARIO.BoostGraph.so for the DllImport name
// "DALSARIO.BoostGraph.dll".
#include <boost/graph/adjacency_list.hpp>
#include <boost/graph/boyer_myrvold_planar_test.hpp>
#include <boost/graph/connected_components.hpp>
#include <boost/graph/planar_face_traversal.hpp>
#include <boost/version.hpp>
#include <cstdlib>
#include <cstring>
#include <vector>

// Layouts as the managed structs marshal them, field for field (sequential, default packing).
struct Edge { int v1; int v2; };
struct Edge_List { int num_edges; Edge* edgeList; };
struct VertGroup { int num_vertex; int* VertGroupIndex; };
struct Vertex_List { int num_vertices; int* vertices; };
struct Cycle_List { int num_cycles; Vertex_List* cycles; };

namespace {
typedef boost::adjacency_list<boost::vecS, boost::vecS, boost::undirectedS,
                              boost::property<boost::vertex_index_t, int>,
                              boost::property<boost::edge_index_t, int> > Graph;

// Vertices are the indices 0..max used by the edges; an index no edge names stays a vertex of
// its own.
int VertexCount(const Edge_List* edges) {
    int count = 0;
    for (int i = 0; i < edges->num_edges; i++) {
        count = std::max(count, std::max(edges->edgeList[i].v1, edges->edgeList[i].v2) + 1);
    }
    return count;
}

Graph MakeGraph(const Edge_List* edges) {
    Graph graph(VertexCount(edges));
    for (int i = 0; i < edges->num_edges; i++) {
        boost::add_edge(edges->edgeList[i].v1, edges->edgeList[i].v2, i, graph);
    }
    return graph;
}

int* CopyInts(const std::vector<int>& values) {
    int* copy = static_cast<int*>(std::malloc(sizeof(int) * (values.empty() ? 1 : values.size())));
    if (!values.empty()) std::memcpy(copy, values.data(), sizeof(int) * values.size());
    return copy;
}

// Collects each face as the vertices met walking round it, in order.
struct FaceCollector : public boost::planar_face_traversal_visitor {
    std::vector<std::vector<int> > faces;
    void begin_face() { faces.push_back(std::vector<int>()); }
    template <typename Vertex> void next_vertex(Vertex v) { faces.back().push_back(static_cast<int>(v)); }
};
}

extern "C" {

// Answers that the library is loaded: the Boost version it was built with.
int fnBoostGraph() { return BOOST_VERSION; }

// One component number (0, 1, ...) per vertex index; the buffer is released by FreeVertGroup.
VertGroup FindConnectedComponents(Edge_List* edgeList) {
    Graph graph = MakeGraph(edgeList);
    std::vector<int> component(boost::num_vertices(graph));
    if (!component.empty()) boost::connected_components(graph, &component[0]);
    VertGroup result;
    result.num_vertex = static_cast<int>(component.size());
    result.VertGroupIndex = CopyInts(component);
    return result;
}

void FreeVertGroup(VertGroup* vertGroup) {
    std::free(vertGroup->VertGroupIndex);
    vertGroup->VertGroupIndex = nullptr;
    vertGroup->num_vertex = 0;
}

// Embeds the graph in the plane (Boyer-Myrvold) and lists its faces, each as a vertex cycle. A
// graph that is not planar has no embedding and gives no faces.
Cycle_List PlanarFaceTraversal(const Edge_List* edgeList) {
    Graph graph = MakeGraph(edgeList);
    typedef std::vector<boost::graph_traits<Graph>::edge_descriptor> EdgeOrder;
    std::vector<EdgeOrder> embedding(boost::num_vertices(graph));
    Cycle_List result = {0, nullptr};
    bool planar = boost::boyer_myrvold_planarity_test(
        boost::boyer_myrvold_params::graph = graph,
        boost::boyer_myrvold_params::embedding = &embedding[0]);
    if (!planar || edgeList->num_edges == 0) return result;

    FaceCollector collector;
    boost::planar_face_traversal(graph, &embedding[0], collector);
    result.num_cycles = static_cast<int>(collector.faces.size());
    result.cycles = static_cast<Vertex_List*>(std::malloc(sizeof(Vertex_List) * collector.faces.size()));
    for (size_t i = 0; i < collector.faces.size(); i++) {
        result.cycles[i].num_vertices = static_cast<int>(collector.faces[i].size());
        result.cycles[i].vertices = CopyInts(collector.faces[i]);
    }
    return result;
}

// Releases an edge buffer taken from the C heap (as Marshal.AllocCoTaskMem does under Mono).
void FreeEdgeList(Edge_List* edgeList) {
    std::free(edgeList->edgeList);
    edgeList->edgeList = nullptr;
    edgeList->num_edges = 0;
}

void FreeCycleList(Cycle_List* cycleList) {
    for (int i = 0; i < cycleList->num_cycles; i++) std::free(cycleList->cycles[i].vertices);
    std::free(cycleList->cycles);
    cycleList->cycles = nullptr;
    cycleList->num_cycles = 0;
}
}
