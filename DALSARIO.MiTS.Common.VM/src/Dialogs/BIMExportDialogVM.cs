/*
 * Holds the entity list and fixed window settings for a BIM export selection dialog. The caller
 * passes the entities to the constructor and the view binds to Exportibles. OK ends the dialog by
 * raising RequestCloseDialog with true, and Cancel raises it with false.
 */
using DALSARIO.Library.Mvvm;
using System.Collections.Generic;
using System.Windows;

namespace DALSARIO.MiTS.Common.VM.Dialogs
{
    public class BIMExportDialogVM : ObservableObject, IDialogVM
    {
        /// <summary>
        /// Settable after construction as well as through the constructor, and nothing here checks
        /// it for null.
        /// </summary>
        public IEnumerable<BIMExportEntity> Exportibles { get; set; }


        public string Title
        {
            get
            {
                return "BIM Export Selection";
            }
        }

        /// <summary>
        /// Fixed size of 300 by 400, returned together with SizeToContent.Manual below rather than
        /// content-based sizing.
        /// </summary>
        public int Width
        {
            get
            {
                return 300;
            }
        }

        public int Height
        {
            get
            {
                return 400;
            }
        }

        public SizeToContent SizeType
        {
            get
            {
                return SizeToContent.Manual;
            }
        }

        public WindowStartupLocation StartupLocation
        {
            get
            {
                return WindowStartupLocation.CenterOwner;
            }
        }

        public WindowStyle WindowStyle
        {
            get
            {
                return WindowStyle.SingleBorderWindow;
            }
        }

        public ResizeMode ResizeMode
        {
            get
            {
                return ResizeMode.CanResize;
            }
        }

        /// <summary>
        /// Raised only by the two commands. With no subscriber, the null-conditional call does
        /// nothing and the dialog stays open.
        /// </summary>
        public event System.EventHandler<RequestCloseEventArgs> RequestCloseDialog;

        public System.Windows.Input.ICommand Cancel
        {
            get
            {
                // Each read of Cancel or OK builds a new command object, so a binding gets a fresh
                // instance every time it reads the property.
                return new Library.Mvvm.Commands.SimpleCommand(() =>
                {
                    RequestCloseDialog?.Invoke(this, new RequestCloseEventArgs(false));
                });
            }
        }

        public System.Windows.Input.ICommand OK
        {
            get
            {
                return new Library.Mvvm.Commands.SimpleCommand(() =>
                {
                    RequestCloseDialog?.Invoke(this, new RequestCloseEventArgs(true));
                });
            }
        }

        public BIMExportDialogVM(IEnumerable<BIMExportEntity> exportibles)
        {
            Exportibles = exportibles;
        }
    }
}
