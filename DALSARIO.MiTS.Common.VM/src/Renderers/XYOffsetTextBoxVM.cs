/*
 * Uses the same session pattern as OffsetTextBoxVM, but the entered value is a point rather than a
 * single number. CreateSession refuses to open while a session is active, then resets label and
 * value, activates the box and attaches the handler. Disposing the session detaches the handler
 * before clearing IsActive and Value, so the handler never sees the reset. Snap flags pass through
 * to the input view's document properties, reading false and ignoring writes when no input view
 * exists.
 */
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.VM.Various;
using System;
using System.ComponentModel;

namespace DALSARIO.MiTS.Common.VM.Renderers
{
  public class XYOffsetTextBoxVM : ObservableObject, IDocumentVMExtension
  {
    private ProjectState ProjectState { get; }
    private InputDocumentProperties DocumentProperties => ProjectState.InputVM?.DocumentProperties;

    public bool IsSnapActive => DocumentProperties?.OSnapActive ?? false;

    public bool FreezeOSnap
    {
      get => DocumentProperties?.FreezeOSnap ?? false;
      set { if (DocumentProperties != null) DocumentProperties.FreezeOSnap = value; }
    }

    public XYOffsetTextBoxVM(ProjectState state)
    {
      ProjectState = state;
    }

    private class Session : IDisposable
    {
      private readonly XYOffsetTextBoxVM _vm;
      private readonly PropertyChangedEventHandler _handler;

      public Session(XYOffsetTextBoxVM vm, PropertyChangedEventHandler handler)
      {
        _vm = vm;
        _handler = handler;
      }

      #region IDisposable Members

      public void Dispose()
      {
        _vm.PropertyChanged -= _handler;
        _vm.IsActive = false;
        _vm.Value = null;
      }

      #endregion
    }

    #region Object methods

    /// <summary>
    /// Any two instances compare equal, whatever their state.
    /// </summary>
    public override bool Equals(object? obj) => obj != null && obj.GetType() == GetType();

    public override int GetHashCode() => GetType().GetHashCode();

    #endregion

    #region Public properties

    public PointD Position { get => Get<PointD>(); set => Set(value); }

    public string? Label { get => Get<string>(); set => Set(value); }

    /// <summary>
    /// Null means nothing has been entered; each session starts and ends with it null.
    /// </summary>
    public PointD? Value { get => Get<PointD?>(); set => Set(value); }

    public bool IsActive { get => Get<bool>(); set => Set(value); }

    #endregion

    #region Session

    public IDisposable CreateSession(string label, PropertyChangedEventHandler handler)
    {
      if (IsActive) throw new InvalidOperationException(
        "Offset text box already in use.");
      Label = label;
      Value = null;
      IsActive = true;
      PropertyChanged += handler;
      return new Session(this, handler);
    }

    #endregion
  }
}
