using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.Library.ActionsManager.Interfaces;
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Entities;
using DALSARIO.MiTS.Common.Data.InputModes;
using DALSARIO.MiTS.Common.VM.Actions;
using DALSARIO.MiTS.Common.VM.Tabs;
using DALSARIO.MiTS.Common.VM.Various;

namespace DALSARIO.MiTS.Common.VM.InputModes
{
    /// <summary>
    /// Builds the undoable corner edits of a polygonal entity.
    /// </summary>
    public class EditPolygonActionFactory<T> : IEditPolygonActionFactory<T> where T : IPolygonShape
    {
        public IAction CreateAddAction(T entity, int index, PointD point) => new AddPolygonPointAction(entity, index, point);

        public IAction CreateRemoveAction(T entity, int index) => new RemovePolygonPointAction(entity, index);

        public IAction CreateMoveAction(T entity, int index, PointD destination) => new SetPolygonPointAction(entity, index, destination);
    }

    /// <summary>
    /// Base of the corner editing modes that run inside a polygon input mode: they select what the
    /// parent selects, and edit the corners of the one selected entity through undoable actions.
    /// </summary>
    public abstract class PolygonCornerVM<T, TP> : ObservableObject, IInputSelectionVM<T>
        where T : IPolygonShape
        where TP : IPolygonInputSelectionVM<T>, IInputMode
    {
        protected PolygonCornerVM(TP parent, IEditPolygonActionFactory<T> actions, IActionManager actionManager)
        {
            Parent = parent;
            Actions = actions;
            ActionManager = actionManager;
        }

        protected TP Parent { get; }

        protected IEditPolygonActionFactory<T> Actions { get; }

        protected IActionManager ActionManager { get; }

        /// <summary>
        /// The selected entity, when exactly one is selected.
        /// </summary>
        protected T Entity
        {
            get
            {
                var items = Parent.Selection.SelectedItems?.Take(2).ToList();
                return items != null && items.Count == 1 ? items[0] : default;
            }
        }

        public PolygonD Shape => Entity?.Shape;

        /// <summary>
        /// The corner within the tolerance of the location, or -1.
        /// </summary>
        public int CornerIndexAt(PointD location, double tolerance)
        {
            var points = Shape?.PointList;
            if (points == null)
                return -1;
            for (int i = 0; i < points.Count; i++)
                if (points[i].Distance(location) <= tolerance)
                    return i;
            return -1;
        }

        public bool IsAvailable => Parent.IsAvailable;

        ISelection IInputMode.Selection => Parent.Selection.Selection;

        public object SpreadVM => Parent.SpreadVM;

        public MouseSelectOption SelectOption
        {
            get => Parent.SelectOption;
            set => Parent.SelectOption = value;
        }

        public DrawingScale Scale => Parent.Scale;

        public SelectionVM<T> Selection => Parent.Selection;

        public T EntityAt(PointD location, double tolerance) => Parent.EntityAt(location, tolerance);

        public IEnumerable<T> GetEntities(RectangleD region, bool partial) => Parent.GetEntities(region, partial);

        public IEnumerable<T> GetEntities(PolygonD polygonD, bool partial) => Parent.GetEntities(polygonD, partial);
    }

    /// <summary>
    /// Moves a corner of the selected entity.
    /// </summary>
    public class MoveCornerVM<T, TP> : PolygonCornerVM<T, TP>, MoveCornerVM
        where T : IPolygonShape
        where TP : IPolygonInputSelectionVM<T>, IInputMode
    {
        public MoveCornerVM(TP parent, IEditPolygonActionFactory<T> actions, IActionManager actionManager)
            : base(parent, actions, actionManager)
        {
        }

        /// <summary>
        /// A move shorter than epsilon is no move.
        /// </summary>
        public void MoveCorner(int index, PointD destination, double epsilon)
        {
            var entity = Entity;
            if (entity == null || entity.Shape[index].Distance(destination) < epsilon)
                return;
            ActionManager.ExecuteAction(Actions.CreateMoveAction(entity, index, destination));
        }
    }

    /// <summary>
    /// Adds corners on the edges of the selected entity and removes its corners.
    /// </summary>
    public class AddRemoveCornerVM<T, TP> : PolygonCornerVM<T, TP>, AddCornerVM, RemoveCornerVM
        where T : IPolygonShape
        where TP : IPolygonInputSelectionVM<T>, IInputMode
    {
        public AddRemoveCornerVM(TP parent, IEditPolygonActionFactory<T> actions, IActionManager actionManager)
            : base(parent, actions, actionManager)
        {
        }

        public int SelectedCornerIndex
        {
            get => Get<int>();
            set => Set(value);
        }

        /// <summary>
        /// The edge within the tolerance of the location, as the index at which a corner on it is
        /// inserted (1 for the edge from corner 0 to corner 1), or -1.
        /// </summary>
        public int LineIndexAt(PointD location, double tolerance)
        {
            var points = Shape?.PointList;
            if (points == null)
                return -1;
            for (int i = 1; i < points.Count; i++)
                if (new LineD(points[i - 1], points[i]).DistToLineSegment(location) <= tolerance)
                    return i;
            return -1;
        }

        public void AddCorner(int index, PointD point)
        {
            var entity = Entity;
            if (entity != null)
                ActionManager.ExecuteAction(Actions.CreateAddAction(entity, index, point));
        }

        public void RemoveCorner(int index)
        {
            var entity = Entity;
            if (entity != null)
                ActionManager.ExecuteAction(Actions.CreateRemoveAction(entity, index));
        }
    }
}
