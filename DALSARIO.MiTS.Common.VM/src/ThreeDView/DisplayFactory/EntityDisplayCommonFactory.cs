/*
 * Abstract factory that builds an EntityDisplayCommon for each entity. One selection and one input
 * mode are shared by every display it makes. State.InputVM is read again on each Create call, so
 * each display gets whatever input view model the state holds at that moment.
 */
using DALSARIO.MiTS.Common.Data.Verification;
using DALSARIO.MiTS.Common.VM.Tabs;
using DALSARIO.MiTS.Common.VM.Various;

namespace DALSARIO.MiTS.Common.VM.ThreeDView.DisplayFactory
{
  public abstract class EntityDisplayCommonFactory<T, TI> : IEntityDisplayFactory<T> where TI : IInputMode
  {
    private readonly ISelection<T> _selection;
    protected readonly TI InputMode;
    protected readonly ProjectState State;

    protected EntityDisplayCommonFactory(ProjectState state, ISelection<T> selection, TI inputMode)
    {
      State = state;
      _selection = selection;
      InputMode = inputMode;
    }

    public virtual IEntityDisplay Create(T entity)
    {
      return new EntityDisplayCommon<T>(entity, _selection, State.InputVM, InputMode);
    }
  }
}
