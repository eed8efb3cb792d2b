/*
 * Holds tooltip text and position; Show sets the position first and then raises a change for Text
 * only, so setting either property directly notifies no one.
 */
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm;

namespace DALSARIO.MiTS.Common.VM.Renderers
{
  public class ToolTipVM : ObservableObject, IDocumentVMExtension
  {
    public string? Text { get; set; }

    public PointD Position { get; set; }

    public void Show(string text, PointD position)
    {
      Position = position;
      Text = text;
      RaisePropertyChanged(nameof(Text));
    }

    public override bool Equals(object? obj) => obj != null && obj.GetType() == GetType();
    public override int GetHashCode() => GetType().GetHashCode();
  }
}
