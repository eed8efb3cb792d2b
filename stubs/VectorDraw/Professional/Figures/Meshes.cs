// Stand-in for VectorDraw's mesh and hatch builders (vdPolyface.MergePolyface/MergeTriangles,
// vdPolyhatch.CreateHatchedPolyline): they build the figures from the given points. Own code
// written from the callers.
using VectorDraw.Geometry;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdCollections;

namespace VectorDraw.Professional.vdFigures
{
    public partial class vdPolyface
    {
        /// <summary>Appends the other mesh's vertices and faces (its indexes moved past this mesh's vertices).</summary>
        public void MergePolyface(vdPolyface other)
        {
            int offset = VertexList.Count;
            foreach (var p in other.VertexList) VertexList.Add(new gPoint(p));
            for (int i = 0; i < other.FaceList.Count; i++)
                FaceList.Add(i % 5 == 4 || other.FaceList[i] == 0 ? other.FaceList[i] : other.FaceList[i] + offset * System.Math.Sign(other.FaceList[i]));
            Update();
        }

        /// <summary>Appends each triangle as a face of three new vertices.</summary>
        public void MergeTriangles(gTriangles triangles)
        {
            foreach (var t in triangles)
            {
                int n = VertexList.Count;
                VertexList.Add(new gPoint(t.P1));
                VertexList.Add(new gPoint(t.P2));
                VertexList.Add(new gPoint(t.P3));
                AddFaceItem(n + 1, n + 2, n + 3, n + 3, 256);
            }
            Update();
        }
    }

    public partial class vdPolyhatch
    {
        /// <summary>A hatch bounded by one closed polyline through the vertices.</summary>
        public static vdPolyhatch CreateHatchedPolyline(Vertexes vertices)
        {
            var hatch = new vdPolyhatch();
            var curves = new vdCurves();
            curves.AddItem(new vdPolyline { VertexList = vertices, Flag = VdConstPlineFlag.PlFlagCLOSE });
            hatch.PolyCurves.AddItem(curves);
            return hatch;
        }
    }
}
