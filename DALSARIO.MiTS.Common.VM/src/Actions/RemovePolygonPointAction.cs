/*
 * Undoable removal of one corner from a polygon shape, which records the original point at
 * construction and refuses to remove it when the shape has two or fewer points.
 */
using DALSARIO.Geometry;
using DALSARIO.Library.ActionsManager.Interfaces;
using DALSARIO.MiTS.Common.Data.Entities;

namespace DALSARIO.MiTS.Common.VM.Actions
{
    public class RemovePolygonPointAction : IAction
    {
        private readonly IPolygonShape _poly;
        private readonly int _index;
        private readonly PointD _orig;
        private bool _isRemoved;

        public RemovePolygonPointAction
        (
            IPolygonShape poly,
            int index
        )
        {
            _poly = poly;
            _index = index;
            // The point is read at construction, so Undo reinserts the value the corner had then.
            _orig = poly.Shape[index];
            _isRemoved = false;
        }

        public void Execute()
        {
            // With three points one may still be removed, leaving two; a two-point shape is left
            // unchanged and _isRemoved stays false, so Undo does nothing.
            if(_poly.Shape.PointList.Count > 2) //degenerated polygon checking
            {
                _poly.RemovePoint(_index);
                _isRemoved = true;
            }
            else
            {
                _isRemoved = false;
            }
        }

        public void Undo()
        {
            if (_isRemoved)
            {
                _poly.InsertPoint(_index, _orig);
            }
        }

        public void Redo()
        {
            Execute();
        }
    }
}
