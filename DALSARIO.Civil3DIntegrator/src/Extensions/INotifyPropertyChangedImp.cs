/*
 * Extends INotifyPropertyChanged with OnPropertyChanged, whose property name defaults to the
 * calling member's name.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace DALSARIO.Civil3DIntegrator.Extensions {

    public interface INotifyPropertyChangedImp : INotifyPropertyChanged {
        void OnPropertyChanged([CallerMemberName] string propertyName = null);
    }
}
