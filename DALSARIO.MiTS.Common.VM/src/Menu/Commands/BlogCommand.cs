/*
 * Opens a fixed web page through Process.Start. The command is always executable and ignores its
 * parameter.
 */
using System.Diagnostics;
using DALSARIO.Library.Mvvm.Commands;

namespace DALSARIO.MiTS.Common.VM.Menu.Commands
{
    public class BlogCommand  : CommandBase<object>
    {
        public override bool CanExecuteCommand(object parameter) => true;

        public override void ExecuteCommand(object parameter)
        {
            Process.Start(new ProcessStartInfo("http://www.vendor.example/category/mits-2/"));
        }
    }
}
