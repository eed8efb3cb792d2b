using System.Linq;

namespace DALSARIO.RenviTra.Engine
{
  /// <summary>
  /// Defines some propery names from <see cref="System.ComponentModel.INotifyPropertyChanged"/> to int the 
  /// <see cref="System.ComponentModel.INotifyPropertyChanged.PropertyChanged"/> event
  /// </summary>
  public static class IHorzOutputProperties
  {
    /// <summary>
    /// Property names raised in PropertyChanged when the tangent lengths change.
    /// </summary>
    public const string TangentLengthInProperty = "TangentLengthIn";
    public const string TangentLengthOutProperty = "TangentLengthOut";
  }
}
