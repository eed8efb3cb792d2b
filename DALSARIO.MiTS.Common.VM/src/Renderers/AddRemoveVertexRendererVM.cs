/*
 * Renders the selection for polygon shapes and exposes the one selected polygon and the corner
 * index picked by the active corner-removal input mode. It draws on a red "selection" layer at
 * identity scale. Shape gives a polygon only while that input mode is active and exactly one item
 * is selected. SelectedNodeIndex falls back to -1. The Delegator attributes name the property
 * chains each value is read through.
 */
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;
using DALSARIO.EW3D.EWEngine;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Entities;
using DALSARIO.MiTS.Common.Data.Layers;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.MiTS.Common.VM.InputModes;
using DALSARIO.MiTS.Common.VM.Various;
using DALSARIO.Geometry;
using DALSARIO.Utilities.Extension;

namespace DALSARIO.MiTS.Common.VM.Renderers
{
    public class AddRemoveVertexRendererVM
        : SelectionRendererVMBase<IPolygonShape>
    {
        private readonly ISelectionView<IPolygonShape> _selection;
        
        private ProjectState State { get; }

        public AddRemoveVertexRendererVM(ISelectionView<IPolygonShape> selection, ProjectState state)
            : base(new Layer("selection", Colors.Red, true), selection, DrawingScale.Identity)
        {
            _selection = selection;
            State = state;
            RaisePropertyChanged(nameof(State));
        }

        public override bool Equals(object obj)
        {
            // Two renderers match only if base equality holds and both hold the very same
            // selection view instance.
            return base.Equals(obj) 
                   && ReferenceEquals(((AddRemoveVertexRendererVM)obj)?._selection, _selection);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode()
                   ^ _selection.GetHashCode();
        }

        public PolygonD Shape
        {
            get
            {
                // Null when no corner-removal mode is current, when there are no items, or when
                // the count is anything but exactly one.
                if (InputMode is null
                    || _selection.Items is null
                    || !_selection.Items.CountEquals(1))
                {
                    return null;
                }

                // The single selected item is cast to IPolygonEntity, so a selected shape that
                // does not implement it throws here.
                return ((IPolygonEntity)_selection.Items.Single()).Shape;
            }
        }

        [Delegator(nameof(State), nameof(State.InputVM), nameof(Tabs.InputVM.InputMode), nameof(IParentInputMode.CurrentMode))]
        private RemoveCornerVM InputMode => (State?.InputVM?.InputMode as IParentInputMode)?.CurrentMode as RemoveCornerVM;

        [Delegator(nameof(InputMode), nameof(InputMode.SelectedCornerIndex))]
        public int SelectedNodeIndex => InputMode?.SelectedCornerIndex ?? -1;

        public Color SelectionColor => Color.FromRgb(100, 100, 100);
    }
}
