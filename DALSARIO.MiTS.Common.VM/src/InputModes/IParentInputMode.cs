/*
 * Input mode that holds a settable current child mode and notifies property changes.
 */
using DALSARIO.MiTS.Common.VM.Tabs;
using System.ComponentModel;

namespace DALSARIO.MiTS.Common.VM.InputModes
{
    public interface IParentInputMode : IInputMode, INotifyPropertyChanged
    {
        IInputMode CurrentMode { get; set; }
    }
}
