/*
 * Provides a two-list picker dialog in which items are copied from a master list into a sub list
 * and removed from it again; OK closes with true and Cancel closes with false. The non-generic
 * base fixes the window settings and close commands, and leaves the title and list labels to
 * subclasses. The generic class adds the lists, the selections and the move commands. Add and
 * Remove first check the matching Enabled property, then change SubList in place.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.Commands;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;

namespace DALSARIO.MiTS.Common.VM.Dialogs
{
    public abstract class MasterPartListVM<T> : MasterPartListVM
    {
        #region Binded Properties
        /// <summary>
        /// SubList must be assigned before the move commands or the Enabled properties are used,
        /// because they read it directly.
        /// </summary>
        public ObservableCollection<T> MasterList
        {
            get { return Get<ObservableCollection<T>>(); }
            set { Set(value); }
        }

        public T MasterSelectedItem
        {
            get { return Get<T>(); }
            set { Set(value); }
        }

        public ObservableCollection<T> SubList
        {
            get { return Get<ObservableCollection<T>>(); }
            set { Set(value); }
        }

        public T SubSelectedItem
        {
            get { return Get<T>(); }
            set { Set(value); }
        }
        #endregion

        #region Binded Commands
        /// <summary>
        /// Move left takes the selected sub item out of SubList. Move right adds the selected
        /// master item to it. MasterList itself is never changed.
        /// </summary>
        public ICommand MoveLeft
        {
            get { return new SimpleCommand(Remove); }
        }

        public ICommand MoveRight
        {
            get { return new SimpleCommand(Add); }
        }

        [Delegator(nameof(MasterSelectedItem))]
        [Delegator(nameof(SubList))]
        public bool MoveRightEnabled
        {
            // Prevents duplicates, so an item already in SubList cannot be added again.
            get { return MasterSelectedItem != null && !SubList.Contains(MasterSelectedItem); }
        }

        [Delegator(nameof(SubSelectedItem))]
        [Delegator(nameof(SubList))]
        public bool MoveLeftEnabled
        {
            // At least one item must remain. With 2 items the selected one can be removed, leaving
            // 1; with 1 item the command does nothing.
            get { return SubSelectedItem != null && SubList.Count > 1; }
        }

        public void Remove()
        {
            if (MoveLeftEnabled)
            {
                SubList.Remove(SubSelectedItem);
                // The collection changed in place without going through the setter, so the SubList
                // change is raised by hand. This lets the properties that list SubList in their
                // Delegator attributes be re-read.
                RaisePropertyChanged(nameof(SubList));
            }
        }

        public void Add()
        {
            if (MoveRightEnabled)
            {
                SubList.Add(MasterSelectedItem);
                RaisePropertyChanged(nameof(SubList));
            }
        }
        #endregion
    }

    /// <summary>
    /// Shared base whose concrete subclasses supply the texts. Its OK and Cancel carry no list
    /// data, so the caller reads SubList afterwards.
    /// </summary>
    public abstract class MasterPartListVM : ObservableObject, IDialogVM
    {
        #region Abstract Properties
        public abstract string Title { get; }

        public abstract string MasterListLabel { get; }

        public abstract string SubListLabel { get; }
        #endregion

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

        public int Width
        {
            get { return 1; }
        }

        public WindowStyle WindowStyle
        {
            get { return WindowStyle.SingleBorderWindow; }
        }

        public System.Windows.Input.ICommand OK
        {
            get
            {
                return new SimpleCommand(() =>
                {
                    RequestCloseDialog?.Invoke(this, new RequestCloseEventArgs(true));
                });
            }
        }

        public System.Windows.Input.ICommand Cancel
        {
            get
            {
                return new SimpleCommand(() =>
                {
                    RequestCloseDialog?.Invoke(this, new RequestCloseEventArgs(false));
                });
            }
        }

        public event System.EventHandler<RequestCloseEventArgs> RequestCloseDialog;
        #endregion
    }
}
