/*
 * Opens the user manual page, formed from the site base address in WebsiteResources plus a fixed
 * path, through Process.Start. The command is always executable and ignores its parameter.
 */
using System.Diagnostics;
using DALSARIO.Library.Mvvm.Commands;
using DALSARIO.MiTS.Common.Data.Resources;
namespace DALSARIO.MiTS.Common.VM.Menu.Commands
{
    public class ManualCommand : CommandBase<object>
    {
        public override bool CanExecuteCommand(object parameter) => true;


        public override void ExecuteCommand(object parameter)
        {
            Process.Start(new ProcessStartInfo(WebsiteResources.DALSARIO100 + "/mits-2-user-manual/"));
        }
    }
}
