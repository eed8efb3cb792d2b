/*
 * Holds fixed labels for a button and a text block of the main window; the button's command shows
 * a message box each time it runs.
 */
using System;
using System.Windows.Input;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.Commands;

namespace DALSARIO.Civil3DIntegrator.VM
{
    public class MainWindowVM
    {
        public ButtonWrapperVM Button { get; }
        public TextBlockWrapperVM TextBlock { get; }
        public MainWindowVM()
        {
            Button = new ButtonWrapperVM();
            TextBlock = new TextBlockWrapperVM();
        }
    }

    public class SimpleCommand2 : ICommand
    {
        public event EventHandler? CanExecuteChanged;

        public bool CanExecute(object? parameter)
        {
            // The command is always enabled, and CanExecuteChanged is not raised anywhere in this
            // class.
            return true;
        }

        public void Execute(object? parameter)
        {
            System.Windows.MessageBox.Show("hi");
        }
    }

    public class ButtonWrapperVM
    {
        public string Info
        {
            get { return "My button"; }
        }

        public ICommand Command
        {
            // Each read returns a new command instance, so a binding gets a different object on
            // every get.
            get { return new SimpleCommand2(); }
        }
    }

    public class TextBlockWrapperVM
    {
        public string Info { get { return "My textbox"; } }
    }
}
