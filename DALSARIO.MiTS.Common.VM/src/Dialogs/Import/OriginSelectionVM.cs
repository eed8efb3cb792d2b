/*
 * Lets the user pick an import origin through an IUserInputProvider assigned after construction.
 * SetOrigin asks for a point and keeps it only if one is returned, and Snap opens the provider's
 * snap dialog. ResetOrigin returns Origin to PointD.Empty, which stands for no custom origin, so
 * HasCustomOrigin and the reset command are enabled for any other point.
 */
using System.Windows.Input;
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.Commands;
using DALSARIO.MiTS.Common.VM.Various;

namespace DALSARIO.MiTS.Common.VM.Dialogs.Import
{
    public class OriginSelectionVM : ObservableObject
    {
        public IUserInputProvider InputProvider { get; set; }

        public OriginSelectionVM()
        {
        }

        public ICommand Snap
        {
            get { return new SimpleCommand(() => InputProvider.ShowSnapDialog()); }
        }

        public ICommand SetOrigin
        {
            get { return new SimpleCommand(DoSetOrigin); }
        }

        public PointD Origin
        {
            get { return Get<PointD>(); }
            set { Set(value); }
        }

        private void DoSetOrigin()
        {
            // Snap and SetOrigin both dereference InputProvider, so it must be assigned before
            // either runs. A null point leaves the current origin unchanged.
            var p = InputProvider.GetPoint();
            if (p.HasValue)
                Origin = p.Value;
        }

        public ICommand ResetOrigin
        {
            get { return new ObservingConditionalCommand(this, nameof(HasCustomOrigin), () => Origin = PointD.Empty); }
        }

        [Delegator(nameof(Origin))]
        public bool HasCustomOrigin
        {
            get { return Origin != PointD.Empty; }
        }
    }
}
