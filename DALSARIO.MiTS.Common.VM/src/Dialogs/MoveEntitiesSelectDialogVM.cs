/*
 * Shows a tree of movable entities for a batch move and reports whether anything was chosen. OK
 * walks the whole tree through AnyTrue and closes with true only when some entity at any depth has
 * ShouldMove set to true. Otherwise, and on Cancel, it closes with false.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.Commands;
using DALSARIO.MiTS.Common.VM.BatchMove;
using System;
using System.Collections.Generic;
using System.Windows;

namespace DALSARIO.MiTS.Common.VM.Dialogs
{
    public class MoveEntitiesSelectDialogVM : ObservableObject, IDialogVM
    {

        /// <summary>
        /// Set by the caller before OK runs, because the OK check walks it.
        /// </summary>
        public IEnumerable<IMoveEntity> Movables { get; set; }


        public string Title
        {
            get
            {
                return "Move Entities Selection";
            }
        }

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

        public event System.EventHandler<RequestCloseEventArgs> RequestCloseDialog;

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

        public System.Windows.Input.ICommand OK
        {
            get
            {
                return new SimpleCommand(() =>
                {
                    bool shouldMoveAny = AnyTrue(Movables);
                    RequestCloseDialog?.Invoke(this, new RequestCloseEventArgs(shouldMoveAny));
                });
            }
        }

        /// <summary>
        /// A depth-first search that stops at the first hit, checking each entity's own flag before
        /// its sub items. For example, a parent whose ShouldMove is false but whose grandchild's is
        /// true still yields true.
        /// </summary>
        private static bool AnyTrue(IEnumerable<IMoveEntity> movables)
        {
            foreach (IMoveEntity move in movables)
            {
                if (IsTrue(move.ShouldMove)) return true;
                if (AnyTrue(move.SubItems)) return true;
            }
            return false;
        }

        /// <summary>
        /// A null flag counts as false, so only an explicit true counts.
        /// </summary>
        private static bool IsTrue(bool? boolNullable)
        {
            if (!boolNullable.HasValue)
                return false;
            return boolNullable.Value;
        }
    }
}
