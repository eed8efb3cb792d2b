/*
 * Undoable move of one polygon corner to a new position, keeping the old position read at
 * construction so Undo can move it back; Redo repeats Execute.
 */
using DALSARIO.Geometry;
using DALSARIO.Library.ActionsManager.Interfaces;
using DALSARIO.MiTS.Common.Data.Entities;

namespace DALSARIO.MiTS.Common.VM.Actions
{
    public class SetPolygonPointAction : IAction
    {
        private readonly IPolygonShape _poly;
        private readonly int _index;
        private readonly PointD _orig;
        private readonly PointD _dest;

        public SetPolygonPointAction
        (
            IPolygonShape poly,
            int index,
            PointD destination
        )
        {
            _poly = poly;
            _index = index;
            _dest = destination;
            // The original is captured before any Execute, so every Undo returns the corner to
            // this value, however often Redo and Undo alternate.
            _orig = poly.Shape[index];
        }

        public void Execute()
        {
            _poly.MovePoint(_index, _dest);
        }

        public void Redo()
        {
            Execute();
        }

        public void Undo()
        {
            _poly.MovePoint(_index, _orig);
        }
    }
}
