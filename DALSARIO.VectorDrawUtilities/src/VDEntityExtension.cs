/*
 * Gives a leader's length by measuring its vertex list with the Length extension from the
 * converter namespace.
 */
using DALSARIO.VectorDrawUtilities.Convertor;
using VectorDraw.Professional.vdFigures;

namespace DALSARIO.VectorDrawUtilities;
public static class VDEntityExtension
{
    public static double Length(this vdLeader leader)
        => leader.VertexList.Length();
}
