/*
 * Undoable action that inserts a point into a polyline shape at a fixed index and undoes by
 * removing the point at that same index; Redo inserts again.
 */
using DALSARIO.Geometry;
using DALSARIO.Library.ActionsManager.Interfaces;
using DALSARIO.MiTS.Common.Data.Entities;

namespace DALSARIO.MiTS.Common.VM.Actions
{
    public class AddPolygonPointAction : IAction
    {
        private readonly IPolylineShape _poly;
        private readonly int _index;
        private readonly PointD _point;

        public AddPolygonPointAction
        (
            IPolylineShape poly,
            int index,
            PointD point
        )
        {
            _poly = poly;
            _index = index;
            _point = point;
        }

        public void Execute()
        {
            _poly.InsertPoint(_index, _point);
        }
        public void Undo()
        {
            // Undo relies on the index still holding the inserted point, so any later edits that
            // shift points must be undone before this one.
            _poly.RemovePoint(_index);
        }
        public void Redo()
        {
            Execute();
        }
    }
}
