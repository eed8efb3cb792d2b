/*
 * Moves the entities of the view model's profile by an offset, taken either from a typed X,Y value
 * or from a clicked point where the profile's centroid should go.
 */
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.UI.SF.Rendering;
using DALSARIO.MiTS.Common.UI.SF.Tabs;
using DALSARIO.MiTS.Common.VM.InputModes;
using DALSARIO.MiTS.Common.VM.Various;

namespace DALSARIO.MiTS.Common.UI.SF.Input
{
    public class MoveEntitiesAction<T> : MoveEntitiesBaseAction<T> where T : class, IProject
    {
        private string _toolTip;

        public MoveEntitiesAction(IUserInputProvider inputProvider, MoveEntitiesVM<T> vm) : base(inputProvider, vm)
        {
        }

        public override string ToolTip => _toolTip;
        private PointD ActualPosition { get => Get<PointD>(); set => Set(value); }
        public override PointD? BasePoint => Profile.Centroid;

        /// <summary>
        /// A typed value is an offset from the centroid; without one, the mouse position is used as
        /// the target.
        /// </summary>
        private void UpdateActualPosition()
        {
            if (ViewModel.TextBox.Value == null)
            {
                ActualPosition = MousePosition;
            }
            else
            {
                ActualPosition = ViewModel.Profile.Centroid + ViewModel.TextBox.Value.Value;
            }
        }

        public override void Execute()
        {
            _toolTip = "Click on any point on the screen to activate the Move Function";
            var helper = new XYOffsetInputHelper(ViewModel.TextBox, InputProvider, this);
            helper.PropertyChanged += (o, e) =>
            {
                if (e.PropertyName == nameof(XYOffsetInputHelper.Value) || e.PropertyName == nameof(XYOffsetInputHelper.Point))
                {
                    _toolTip = "Key in the offset coordinate, or put the bounding box at where you want it to be";
                    UpdateActualPosition();
                }
            };
            var isRead = helper.GetValue("(X,Y)(m): ", i => i.GetPoint());
            if (isRead)
            {
                // Subtracting the centroid turns the target back into an offset. Example: a
                // centroid of (10,5) and a typed (2,3) give an ActualPosition of (12,8) and a move
                // of (2,3); a click at (12,8) gives the same move.
                ViewModel.DoMove(ActualPosition - ViewModel.Profile.Centroid);
            }
        }
    }
}
