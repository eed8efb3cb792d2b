/*
 * Dialog view model around a set of plotter content properties. OK saves the properties and then
 * closes with a true result. Cancel closes with false without calling Save, so any edits already
 * made on ContentProperties stay on that object.
 */
using System;
using System.Windows;
using System.Windows.Input;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.Commands;
using DALSARIO.MiTS.Common.VM.PropertyGrid;

namespace DALSARIO.MiTS.Common.VM.Dialogs
{
    public class PLotterSettingsDialogVM : ObservableObject, IDialogVM
    {
        public string Title => "Plotter Settings";

        /// <summary>
        /// The 1 by 1 size is paired with WidthAndHeight sizing to content.
        /// </summary>
        public int Width => 1;
        public int Height => 1;

        public SizeToContent SizeType => SizeToContent.WidthAndHeight;
        public WindowStartupLocation StartupLocation => WindowStartupLocation.CenterOwner;
        public WindowStyle WindowStyle => WindowStyle.ToolWindow;
        public ResizeMode ResizeMode => ResizeMode.NoResize;

        public PlotterContentProperties ContentProperties { get; }

        public PLotterSettingsDialogVM(PlotterContentProperties contentProperties)
        {
            ContentProperties = contentProperties;
        }

        public ICommand OK => new SimpleCommand(() =>
        {
            // Save runs before the close request, so the close is asked for only after Save
            // returns.
            ContentProperties.Save();
            RequestClose(true);
        });
        public ICommand Cancel => new SimpleCommand(() => RequestClose(false));

        private void RequestClose(bool res)
        {
            RequestCloseDialog?.Invoke(this, new RequestCloseEventArgs(res));
        }
        
        public event EventHandler<RequestCloseEventArgs> RequestCloseDialog;
    }
}
