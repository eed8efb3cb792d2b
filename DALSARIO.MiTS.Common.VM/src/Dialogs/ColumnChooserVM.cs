/*
 * Backs a dialog where the user ticks which columns to show or hide. ColumnChooserVM copies the
 * given items into an observable collection, and the view toggles each item's IsChecked. OK raises
 * RequestCloseDialog with true and Cancel raises it with false. The caller can read the choices
 * from its own items, because the collection holds the same item objects.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.Commands;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;

namespace DALSARIO.MiTS.Common.VM.Dialogs
{
    public class ColumnChooserItems : ObservableObject
    {
        /// <summary>
        /// Items created from just a name start checked.
        /// </summary>
        public ColumnChooserItems(string name) : this(true, name)
        {
        }

        /// <summary>
        /// Use this overload to start an item unchecked, for example a column that is currently
        /// hidden.
        /// </summary>
        public ColumnChooserItems(bool isChecked, string name)
        {
            IsChecked = isChecked;
            Name = name;
        }

        public bool IsChecked
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public string Name
        {
            get { return Get<string>(); }
            set { Set(value); }
        }
    }

    public class ColumnChooserVM : ObservableObject, IDialogVM
    {
        #region IDialogVM Members
        public int Height
        {
            get { return 1; }
        }

        public ResizeMode ResizeMode
        {
            get { return ResizeMode.NoResize; }
        }

        public SizeToContent SizeType
        {
            get { return SizeToContent.WidthAndHeight; }
        }

        public WindowStartupLocation StartupLocation
        {
            get { return WindowStartupLocation.CenterOwner; }
        }

        public string Title
        {
            get { return "Choose Show/ Hide Column"; }
        }

        public int Width
        {
            get { return 1; }
        }

        public WindowStyle WindowStyle
        {
            get { return WindowStyle.SingleBorderWindow; }
        }

        public event System.EventHandler<RequestCloseEventArgs> RequestCloseDialog;

        public ICommand OK
        {
            get
            {
                return new SimpleCommand(() =>
                {
                    RequestCloseDialog?.Invoke(this, new RequestCloseEventArgs(true));
                });
            }
        }

        public ICommand Cancel
        {
            get
            {
                return new SimpleCommand(() =>
                {
                    RequestCloseDialog?.Invoke(this, new RequestCloseEventArgs(false));
                });
            }
        }

        public ColumnChooserVM(IEnumerable<ColumnChooserItems> items)
        {
            // The sequence is copied once, so later changes to the source sequence do not reach
            // Entries. Edits to an item's IsChecked are shared with the caller because the items
            // are not cloned. A null sequence makes the ObservableCollection constructor throw.
            Entries = new ObservableCollection<ColumnChooserItems>(items);
        }

        public ObservableCollection<ColumnChooserItems> Entries
        {
            get { return Get<ObservableCollection<ColumnChooserItems>>(); }
            // Private setter, so only the constructor assigns the collection.
            private set { Set(value); }
        }
        #endregion
    }
}
