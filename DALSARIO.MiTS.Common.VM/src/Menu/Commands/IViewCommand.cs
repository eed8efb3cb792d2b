/*
 * A command with a tooltip that also exposes selected and enabled states for binding.
 */
using DALSARIO.Library.Mvvm.Commands;
using System.Windows.Input;

namespace DALSARIO.MiTS.Common.VM.Menu.Commands
{
    public interface IViewCommand : ICommandToolTip, ICommand
    {
        bool IsSelected { get; }
        bool IsEnabled { get; }
    }
}
