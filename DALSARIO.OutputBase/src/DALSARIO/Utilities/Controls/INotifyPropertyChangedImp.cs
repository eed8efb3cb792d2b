/*
 * Extends INotifyPropertyChanged with a public raise method, and CallerMemberName supplies the
 * calling member's name when no argument is passed.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace DALSARIO.Utilities.Controls
{
    public interface INotifyPropertyChangedImp : INotifyPropertyChanged
    {
        void OnPropertyChanged([CallerMemberName] string propertyName = null);
    }
}
