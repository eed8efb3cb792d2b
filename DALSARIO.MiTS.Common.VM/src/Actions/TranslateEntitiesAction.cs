/*
 * Undoable translation of a selection of movable entities by one offset: Execute and Redo pass the
 * offset to each entity's DoMove, and Undo passes its negation. Static helpers shift a line or a
 * point sequence by an offset.
 */
using DALSARIO.Geometry;
using DALSARIO.Library.ActionsManager.Interfaces;
using DALSARIO.MiTS.Common.VM.BatchMove;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.MiTS.Common.VM.Actions
{
    public class TranslateEntitiesAction
        : IAction
    {
        protected IEnumerable<IMoveEntity> MoveEntitySelection { get; }
        public TranslateEntitiesAction(IEnumerable<IMoveEntity> moveEntitySelection, PointD offset)
        {
            MoveEntitySelection = moveEntitySelection;
            Offset = offset;
        }

        public PointD Offset { get; }

        public static LineD Translate(LineD original, PointD offset)
        {
            return new LineD(original.StartPoint + offset, original.EndPoint + offset);
        }

        public static IEnumerable<PointD> Translate(IEnumerable<PointD> original, PointD offset)
        {
            // ToArray evaluates at once, so the returned points stay fixed even if the source
            // sequence changes later.
            return original.Select(p => p + offset).ToArray();
        }

        /// <summary>
        /// DoMove is called on every item, and each item decides whether it actually moves, as the
        /// background entries do through ShouldMove.
        /// </summary>
        protected virtual void Translation(PointD singleOffset)
        {
            foreach (var item in MoveEntitySelection)
            {
                item.DoMove(singleOffset);
            }
        }

        public void Execute()
        {
            Translation(Offset);
        }

        public void Redo()
        {
            Execute();
        }

        public void Undo()
        {
            // Undo moves by the negated offset; an offset of (5,-2) moves each entity back by
            // (-5,2).
            Translation(-Offset);
        }
    }
}
