/*
 * Always executable; running it always throws DontClickMeException with the fixed Message, a
 * deliberate failure for the diagnostic report to capture.
 */
using DALSARIO.Library.Mvvm.Commands;

namespace DALSARIO.MiTS.Common.VM.Menu.Commands
{
    public class SurelyCrashCommand : CommandBase
    {
        public static string Message => "You should not click this; the purpose of this button is to illustrate the utility of DALSARIO diagnostic report";
        public override bool CanExecuteCommand()
        {
            return true;
        }

        public override void ExecuteCommand()
        {
            throw new DontClickMeException(Message);
        }
    }
}
