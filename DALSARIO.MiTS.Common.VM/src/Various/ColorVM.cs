/*
 * Observable wrapper around a single WPF Color, so bindings can show and edit one color value.
 */
using System.Windows.Media;
using DALSARIO.Library.Mvvm;

namespace DALSARIO.MiTS.Common.VM.Various
{
  public class ColorVM : ObservableObject
  {
    public Color Color
    {
      get { return Get<Color>(); }
      set { Set(value); }
    }
  }
}
