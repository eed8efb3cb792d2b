/*
 * Shows one entity by switching the input view model to the given input mode and then making that
 * entity the only selected item. Display ignores its parameter, and all four collaborators are
 * fixed at construction.
 */
using DALSARIO.MiTS.Common.Data.Verification;
using DALSARIO.MiTS.Common.VM.Tabs;
using DALSARIO.MiTS.Common.VM.Various;

namespace DALSARIO.MiTS.Common.VM.ThreeDView.DisplayFactory
{
  public class EntityDisplayCommon<T> : IEntityDisplay
  {
    private readonly T _entity;
    private readonly IInputMode _inputMode;
    private readonly InputVM _inputVM;
    private readonly ISelection<T> _selection;

    public EntityDisplayCommon(T entity, ISelection<T> selection, InputVM inputVM, IInputMode inputMode)
    {
      _selection = selection;
      _entity = entity;
      _inputMode = inputMode;
      _inputVM = inputVM;
    }

    public virtual void Display(object parameter)
    {
      _inputVM.InputMode = _inputMode;
      // The whole selection is replaced by a one-element array, so anything selected before is
      // dropped.
      _selection.Items = new[] { _entity };
    }
  }
}
