using System.Collections.Generic;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.InputModes;
using DALSARIO.MiTS.Common.VM.Dialogs;
using DALSARIO.MiTS.Common.VM.Renderers;
using DALSARIO.MiTS.Common.VM.Tabs;
using DALSARIO.MiTS.Common.VM.Various;

namespace DALSARIO.MiTS.Common.VM.InputModes
{
    /// <summary>
    /// Moves a project's contents at once: the project is picked on the drawing by the box around
    /// its drawn entities, the user ticks which kinds of entities move, and all ticked entities
    /// move by the offset given.
    /// </summary>
    public class MoveEntitiesVM<T> : ObservableObject, IInputSelectionVM<T> where T : class, IProject
    {
        private readonly ProjectState _state;
        private readonly IMoveEntitiesFactory _movables;
        private readonly IDialogService _dialogService;
        private IEnumerable<BatchMove.IMoveEntity> _chosen = Enumerable.Empty<BatchMove.IMoveEntity>();

        public MoveEntitiesVM(ProjectState state, ProgramStatus status, MoveEntityType moveEntity, IMoveEntitiesFactory movables,
            XYOffsetTextBoxVM textBox, IDialogService dialogService)
        {
            _state = state;
            Status = status;
            MoveEntity = moveEntity;
            _movables = movables;
            TextBox = textBox;
            _dialogService = dialogService;
            var project = state.CurrentProject?.Data as T;
            Selection = new SelectionVM<T>(new SelectionBase<T>(),
                new ObservableCollectionEx<T>(project == null ? Enumerable.Empty<T>() : new[] { project }));
        }

        public ProgramStatus Status { get; }

        public MoveEntityType MoveEntity { get; }

        public XYOffsetTextBoxVM TextBox { get; }

        /// <summary>
        /// The box around the entities drawn on the input tab, or null when nothing is drawn.
        /// </summary>
        public PolygonD Profile =>
            _state.InputVM?.Extensions?.OfType<TracingRendererVM>().FirstOrDefault()?.ZoomHelper.EntityRegion?.Rect2Poly();

        /// <summary>
        /// Asks which entities move; false when the user cancels or ticks none.
        /// </summary>
        public bool SelectEntityToMove()
        {
            var dialog = new MoveEntitiesSelectDialogVM { Movables = _movables.MovableEntities().ToList() };
            if (_dialogService.ShowDialog(dialog) != true)
                return false;
            _chosen = dialog.Movables;
            return true;
        }

        public void DoMove(PointD offset)
        {
            foreach (var movable in _chosen)
                movable.DoMove(offset);
        }

        public bool IsAvailable => _state.IsProjectOpen;

        public SelectionVM<T> Selection { get; }

        ISelection IInputMode.Selection => Selection.Selection;

        public object SpreadVM => null;

        public MouseSelectOption SelectOption
        {
            get => Get<MouseSelectOption>();
            set => Set(value);
        }

        public DrawingScale Scale => DrawingScale.Identity;

        public T EntityAt(PointD location, double tolerance) =>
            Profile != null && Profile.RectBound().ContainsInclusive(location, tolerance) ? Selection.Available.FirstOrDefault() : null;

        public IEnumerable<T> GetEntities(RectangleD region, bool partial) =>
            Profile != null && region.Contains(Profile.RectBound().Centroid()) ? Selection.Available : Enumerable.Empty<T>();

        public IEnumerable<T> GetEntities(PolygonD polygonD, bool partial) =>
            Profile != null && polygonD.Contains(Profile.RectBound().Centroid()) ? Selection.Available : Enumerable.Empty<T>();
    }
}
