/*
 * Holds the main window view model, the protection object and the open and save commands, all
 * resolved once the container is built.
 */
namespace DALSARIO.MiTS.Common.VM;

using DALSARIO.MiTS.Common.VM.Menu.Commands.FileCommands;
using DALSARIO.Protection;

public class InitializationResult
{
    public MainWindowVM MainWindowVM { get; set; }
    public Protection Protection { get; set; }
    public Open OpenCommand { get; set; }
    public Save SaveCommand { get; set; }
}
