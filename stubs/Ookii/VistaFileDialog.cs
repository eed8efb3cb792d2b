// Stand-in for Ookii.Dialogs.Wpf's Vista-style file dialogs. No dialog is shown: the object keeps
// what the code sets, and ShowDialog gives the answer of whoever plays the user (a host or a test
// sets UserAnswer); with nobody there it answers false, as a cancelled dialog does.
using System;

namespace Ookii.Dialogs.Wpf
{
    public abstract class VistaFileDialog
    {
        /// <summary>Plays the user: gets the dialog, may set FileName, returns the dialog result.</summary>
        public static Func<VistaFileDialog, bool?> UserAnswer { get; set; }

        public string InitialDirectory { get; set; }
        public string Filter { get; set; }
        public string FileName { get; set; }

        public bool? ShowDialog()
        {
            return UserAnswer == null ? false : UserAnswer(this);
        }
    }

    public class VistaOpenFileDialog : VistaFileDialog
    {
    }

    public class VistaSaveFileDialog : VistaFileDialog
    {
    }
}
