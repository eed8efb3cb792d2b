/*
 * Command that also exposes a tooltip object.
 */
using System.Windows.Input;

namespace DALSARIO.Library.Mvvm.Commands
{
    public interface ICommandToolTip : ICommand
    {
        object ToolTip { get; }
    }
}
