/*
 * Moves the entities by the vector from a base point to a destination point, each given either by
 * clicking or by typing coordinates. Execute keeps reading until both points are set or the action
 * is disposed, and it updates the status message with what to enter next. BasePoint exposes the
 * first point once it exists.
 */
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.UI.SF.Rendering;
using DALSARIO.MiTS.Common.VM.InputModes;
using DALSARIO.MiTS.Common.VM.Various;
using System.ComponentModel;
using VectorDraw.Geometry;

namespace DALSARIO.MiTS.Common.UI.SF.Input
{
    public class MoveEntitiesCoordinateAction<T> : MoveEntitiesBaseAction<T> where T : class, IProject
    {
        private string _toolTip;

        public MoveEntitiesCoordinateAction(IUserInputProvider inputProvider, MoveEntitiesVM<T> vm) : base(inputProvider, vm)
        {
        }

        public override string ToolTip => _toolTip;

        private PointD CurrentPosition { get => Get<PointD>(); set => Set(value); }
        /// <summary>
        /// Which of these two is still null decides the prompt shown and whether the next read is
        /// the base point or the destination.
        /// </summary>
        private PointD? FirstPoint { get => Get<PointD?>(); set => Set(value); }
        private PointD? SecondPoint { get => Get<PointD?>(); set => Set(value); }

        private void UpdateCurrentPosition()
        {
            // A typed coordinate, when present, takes precedence over the mouse position.
            CurrentPosition = ViewModel.TextBox.Value ?? MousePosition;
        }

        private void UpdateProgramStatus()
        {
            if (FirstPoint == null)
            {
                _toolTip = "Specify the base point by either clicking on a point, or type in the coordinate directly";
            }
            else if (SecondPoint == null)
            {
                _toolTip = "Specify the new point by either clicking on your destination coordinate, or type in the destination coordinate directly";
            }
            ViewModel.Status.Message = _toolTip;
        }

        public override void Execute()
        {
            var helper = new XYOffsetInputHelper(ViewModel.TextBox, InputProvider, this);
            helper.PropertyChanged += OnHelperPropertyChanged;
            do
            {
                UpdateProgramStatus();
                var isRead = helper.GetValue("(X,Y)(m): ", i => i.GetPoint());
                // A failed read changes nothing, and the loop asks again unless the action has
                // been disposed meanwhile.
                if (isRead)
                {
                    if (FirstPoint == null)
                    {
                        FirstPoint = CurrentPosition;
                    }
                    else
                    {
                        SecondPoint = CurrentPosition;
                        // Example: a base point of (1,1) and a destination of (4,5) move the
                        // entities by (3,4).
                        ViewModel.DoMove(SecondPoint.Value - FirstPoint.Value);
                        break;
                    }
                }
            }
            while (IsDisposed == false);
            // The status text and the helper subscription are cleared whether the loop ended by a
            // move or by disposal.
            ViewModel.Status.Message = string.Empty;
            helper.PropertyChanged -= OnHelperPropertyChanged;
        }

        private void OnHelperPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(XYOffsetInputHelper.Value) || e.PropertyName == nameof(XYOffsetInputHelper.Point))
            {
                UpdateCurrentPosition();
            }
        }

        /// <summary>
        /// Null until the base point has been read.
        /// </summary>
        public override PointD? BasePoint => FirstPoint;
    }
}
