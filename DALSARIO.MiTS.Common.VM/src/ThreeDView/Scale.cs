/*
 * Holds an observable Z-axis scale factor for the 3D view that starts at 1.
 */
using DALSARIO.Library.Mvvm;

namespace DALSARIO.MiTS.Common.VM.ThreeDView
{
  public class Scale : ObservableObject
  {
    public Scale()
    {
      ZScale = 1;
    }

    public double ZScale
    {
      get => Get<double>();
      set => Set(value);
    }
  }
}
