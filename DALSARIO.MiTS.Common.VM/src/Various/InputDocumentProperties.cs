/*
 * Observable drawing-input state: the object-snap, ortho and polar toggles, the polar angle and
 * the snapping scale, plus a way to ask the user for a snap mode.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.Data.Parameters;

namespace DALSARIO.MiTS.Common.VM.Various
{
  public class InputDocumentProperties : ObservableObject
  {
    private readonly IUserInputProvider _inputProvider;

    public InputDocumentProperties(IUserInputProvider inputProvider)
    {
      _inputProvider = inputProvider;
    }

    public void ShowSnapDialog(LayoutSettings layout)
    {
          // Overwrites the layout's snap mode with whatever the dialog returns.
          layout.SnapMode = _inputProvider.ShowSnapDialog();
    }

    public bool OSnapActive
    {
      get { return Get<bool>(); }
      // While FreezeOSnap is true, writes are silently ignored and the current value stays.
      set { if (!FreezeOSnap) Set(value); }
    }

    public bool FreezeOSnap { get; set; }

    public bool Ortho
    {
      get { return Get<bool>(); }
      set { Set(value); }
    }

    public bool Polar
    {
      get { return Get<bool>(); }
      set { Set(value); }
    }

    public double PolarAngle
    {
      get { return Get<double>(); }
      set { Set(value); }
    }

    public int SnappingScale
    {
      get { return Get<int>(); }
      set { Set(value); }
    }
  }
}
