/*
 * Starts updater.exe from the application's base folder with the "/checknow" argument. The working
 * directory is set to that folder, and the command is always executable.
 */
using DALSARIO.Library.Mvvm.Commands;
using System.Diagnostics;
using System.IO;

namespace DALSARIO.MiTS.Common.VM.Menu.Commands
{
    public class UpdateCommand : CommandBase<object>
    {
        public override bool CanExecuteCommand(object parameter) => true;

        public override void ExecuteCommand(object parameter)
        {
            string customed = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "updater.exe");
            // When updater.exe is not beside the application, the command does nothing and shows
            // no message.
            if (File.Exists(customed))
            {
                ProcessStartInfo info = new ProcessStartInfo();
                info.FileName = Path.GetFileName(customed);
                info.WorkingDirectory = Path.GetDirectoryName(customed);
                info.Arguments = "/checknow";
                Process updater = Process.Start(info);
            }
        }
    }
}
