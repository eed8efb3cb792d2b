/*
 * Builds a VectorDraw polyface mesh in the given document from an element's triangle list,
 * dropping zero-area triangles before merging the rest into the mesh.
 */
using DALSARIO.CGAPINet;
using DALSARIO.VectorDrawUtilities.Convertor;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;

namespace DALSARIO.MiTS.Common.UI.SF.Rendering;

public static class VDrawExtensions
{
    public static vdPolyface ToVDrawMesh(this ElementCoordinate3D elementCoordinate3D, vdDocument document)
    {
        var triangles = elementCoordinate3D.TriangleList().ToGTriangles();
        triangles.RemoveZeroAreaTriangles();

        var mesh = new vdPolyface(document);
        mesh.MergeTriangles(triangles);

        return mesh;
    }
}
