/*
 * Supplies the outline of the single selected polygon during a corner move, on a red layer named
 * selection at identity scale. Shape stays null unless the project's input mode is a parent mode
 * whose current child is a MoveCornerVM and the selection holds exactly one item.
 */
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Entities;
using DALSARIO.MiTS.Common.Data.Layers;
using DALSARIO.MiTS.Common.VM.InputModes;
using DALSARIO.MiTS.Common.VM.Various;
using DALSARIO.Utilities.Extension;

namespace DALSARIO.MiTS.Common.VM.Renderers
{
  public class MoveCornerRendererVM : SelectionRendererVMBase<IPolygonShape>
  {
    private readonly ISelectionView<IPolygonShape> _selection;
    private readonly ProjectState _state;

    public MoveCornerRendererVM(ISelectionView<IPolygonShape> selection, ProjectState state)
      : base(new Layer("selection", System.Windows.Media.Colors.Red, true), selection, DrawingScale.Identity)
    {
      _selection = selection;
      _state = state;
    }

    /// <summary>
    /// The base check demands the same runtime type, so the cast succeeds; instances are equal only
    /// when they watch the same selection view.
    /// </summary>
    public override bool Equals(object? obj) =>
      base.Equals(obj) && ((MoveCornerRendererVM)obj)._selection == _selection;

    public override int GetHashCode() => base.GetHashCode() ^ _selection.GetHashCode();

    public PolygonD Shape => InputMode != null && _selection.Items != null
      && _selection.Items.CountEquals(1) ? ((IPolygonEntity)_selection.Items.Single()).Shape : null;

    private MoveCornerVM InputMode => (_state.InputVM?.InputMode as IParentInputMode)
      ?.CurrentMode as MoveCornerVM;
  }
}
