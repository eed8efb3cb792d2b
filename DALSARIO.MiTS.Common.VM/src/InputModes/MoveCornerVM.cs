/*
 * View model that moves one corner of its polygon, given an epsilon.
 */
using DALSARIO.Geometry;

namespace DALSARIO.MiTS.Common.VM.InputModes
{
    public interface MoveCornerVM
    {
        PolygonD Shape { get; }

        void MoveCorner(int index, PointD destination, double epsilon);
    }
}
