/*
 * Opens a given file with Process.Start when it exists, and otherwise shows a "not found" message
 * prefixed with the type label. If starting fails, it shows the custom exception text, or the full
 * exception when none was given.
 */
using DALSARIO.Library.Mvvm.Commands;
using DALSARIO.MiTS.Common.VM.Dialogs;
using System;
using System.Diagnostics;
using System.IO;

namespace DALSARIO.MiTS.Common.VM.Menu.Commands
{
    public class LaunchProcessCommand : CommandBase
    {
        /// <summary>
        /// Takes every constructor argument except the message box service.
        /// </summary>
        public delegate LaunchProcessCommand Factory(string file, string type, string onException=null);

        private readonly string _file;
        private readonly MessageBoxService _msgBox;
        private readonly string _type;
        private readonly string _onException;

        public LaunchProcessCommand(MessageBoxService msgBox, string file, string type, string onException=null)
        {
            _msgBox = msgBox;
            _file = file;
            _type = type;
            _onException = onException;
        }

        public override bool CanExecuteCommand()
        {
            return true;
        }

        public override void ExecuteCommand()
        {
            try
            {
                // The existence check gives a missing file the short message instead of an
                // exception text.
                if (File.Exists(_file))
                    Process.Start(_file);
                else
                    _msgBox.Show(_type + " file not found.", "");
            }
            catch (Exception e)
            {
                _msgBox.Show(_onException ?? e.ToString(), "");
            }
        }
    }
}
