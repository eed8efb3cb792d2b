/*
 * Creates undoable actions for editing one corner of a polygon shape: adding a point at an index,
 * removing the point at an index, or moving it to a destination.
 */
using DALSARIO.Geometry;
using DALSARIO.Library.ActionsManager.Interfaces;
using DALSARIO.MiTS.Common.Data.Entities;

namespace DALSARIO.MiTS.Common.VM.InputModes
{
    public interface IEditPolygonActionFactory<T>
        where T : IPolygonShape
    {
        IAction CreateAddAction(T entity, int index, PointD point);

        IAction CreateRemoveAction(T entity, int index);

        IAction CreateMoveAction(T entity, int index, PointD destination);
    }
}
