/*
 * Acts as the shared parent view model for editing network edges: it owns the selection over the
 * project's edges, the active input mode, and hit-testing. Hit-testing for points, rectangles and
 * polygons is passed to the injected EdgeDetection. Modes are produced by the injected base-mode
 * factory, which receives the project and this parent. Switching CurrentMode keeps whatever was
 * selected.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.InputModes;
using DALSARIO.MiTS.Common.VM.InputModes;
using DALSARIO.MiTS.Common.VM.Renderers;
using DALSARIO.MiTS.Common.VM.Tabs;
using DALSARIO.MiTS.Common.VM.Various;
using DALSARIO.Networks.Data;
using DALSARIO.Networks.Helper;

namespace DALSARIO.Networks.InputModes
{
    public abstract class EdgeInputVMParent<T, N> : ObservableObject, IPolygonInputSelectionVM<T>, IScaleVM, IParentInputMode
        where T : class,IEdge<N>
        where N : class,INode
    {
        private readonly INetworkContainer<T, N> _project;
        private readonly Func<INetworkContainer<T, N>, EdgeInputVMParent<T, N>, EdgeInputVM<T, N>> _baseMode;
        private readonly Func<IObservableList<T>, EdgeInputVM<T, N>, object> _spreadVmFactory;
        private readonly EdgeDetection<T> _detection;
        public SelectionVM<T> SelectionVM { get; }
        public NodeInputVM<N,T> NodeVM { get; }

        protected EdgeInputVMParent(INetworkContainer<T, N> project, OffsetTextBoxVM txtBox, ISelection<T> selection,
                                    Func<IObservableList<T>, EdgeInputVM<T, N>, object> spreadVmFactory, EdgeDetection<T> detection, 
                                    NodeInputVM<N,T> nodeVM, Func<INetworkContainer<T, N>, EdgeInputVMParent<T, N>, EdgeInputVM<T, N>> baseMode)
        {
            _project = project;
            // SelectionVM must exist before CurrentMode is first set, because the CurrentMode
            // setter reads Selection.SelectedItems; assigning it later would throw on a null
            // SelectionVM.
            SelectionVM = new SelectionVM<T>(selection, project.NetworkEdges);
            _spreadVmFactory = spreadVmFactory;
            _baseMode = baseMode;
            // The factory gets this object while it is still being built, so _detection and NodeVM
            // are not yet assigned when it runs.
            CurrentMode = baseMode(project, this);
            _detection = detection;
            NodeVM = nodeVM;
        }

        public IInputMode CurrentMode
        {
            get => Get<IInputMode>();
            set
            {
                // The selection is captured before the switch and reapplied after it, so changing
                // mode keeps the selected edges; a null list skips the restore.
                var select = Selection.SelectedItems;
                // A null value falls back to a new base mode, so CurrentMode never holds null.
                Set(value ?? _baseMode(_project, this));
                if (select != null) Selection.Select(select, false);
            }
        }


        /// <summary>
        /// Each read calls both factories again, building a fresh base mode and a fresh spread
        /// object over the network edges.
        /// </summary>
        public object SpreadVM => _spreadVmFactory(_project.NetworkEdges, _baseMode(_project, this));

        public IEnumerable<T> GetEntities(PolygonD polygonD, bool partial)
        {
            return _detection.GetEntities(polygonD, partial);
        }

        ISelection IInputMode.Selection => SelectionVM.Selection;
        public bool IsAvailable => true;
        public MouseSelectOption SelectOption { get => Get<MouseSelectOption>(); set => Set(value); }
        public SelectionVM<T> Selection => SelectionVM;
        public DrawingScale Scale => DrawingScale.Identity;

        /// <summary>
        /// The preferred candidates are ignored, and the plain tolerance search is used.
        /// </summary>
        public T EntityAt(PointD position, double tolerable, IEnumerable<T> prefered) =>
            EntityAt(position, tolerable);

        public T EntityAt(PointD location, double tolerance)
        {
            return _detection.EntityAt(location, tolerance);
        }

        public IEnumerable<T> GetEntities(RectangleD region, bool partial)
        {
            return _detection.GetEntities(region, partial);
        }
    }
}
