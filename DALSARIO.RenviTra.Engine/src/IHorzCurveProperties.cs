using System.Linq;

namespace DALSARIO.RenviTra.Engine
{
    // Defines some propery names from <see cref="INotifyPropertyChanged"/> to int the 
    // <see cref="INotifyPropertyChanged.PropertyChanged"/> event
    public static class IHorzCurveProperties
    {
        /// <summary>
        /// Property name raised in PropertyChanged when Length changes.
        /// </summary>
        public const string LengthProperty = "Length";
    }
}
