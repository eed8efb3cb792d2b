/*
 * Exposes a Limits object unchanged for binding, so edits go straight into it and Save has no work
 * to do. OnPropertyChanged fills in the caller's member name when none is given.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using DALSARIO.Civil3DIntegrator.Data.Parameters;
using DALSARIO.Civil3DIntegrator.Extensions;

namespace DALSARIO.Civil3DIntegrator.VM
{
    public class LimitsVM : INotifyPropertyChangedImp, ISave
    {
        public Limits Limits { get; }

        public LimitsVM(Limits limits)
        {
            Limits = limits;
            OnPropertyChanged(nameof(Limits));
        }

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged([CallerMemberName]string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
        public void Save()
        {
        }
    }
}
