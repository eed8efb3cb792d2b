using DALSARIO.Library.Mvvm.Commands;

namespace DALSARIO.MiTS.Common.VM.Commands.Input
{
    /// <summary>
    /// A command that switches the input tab to its input mode.
    /// </summary>
    public interface IInputCommand<out T> : ICommandToolTip
    {
        T CurrentVM { get; }
    }
}
