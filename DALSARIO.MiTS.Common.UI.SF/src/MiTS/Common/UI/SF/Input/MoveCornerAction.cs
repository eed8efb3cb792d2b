/*
 * Moves one corner of a selected polygon shape. The tool hit-tests corners under the cursor, and a
 * click near one starts an action that asks for the new corner location and hands it to the view
 * model.
 */
using DALSARIO.MiTS.Common.Data.Entities;
using DALSARIO.MiTS.Common.VM.InputModes;
using DALSARIO.MiTS.Common.VM.Tabs;
using DALSARIO.MiTS.Common.VM.Various;
using System;

namespace DALSARIO.MiTS.Common.UI.SF.Input
{
    public class MoveCornerAction : BaseInputAction
    {
        /// <summary>
        /// Evaluated only when the move is applied, so it reflects the pixel size at that moment.
        /// </summary>
        private readonly Func<double> _tolerance;

        public MoveCornerVM ViewModel { get; }
        public int Index { get; }

        public MoveCornerAction(IUserInputProvider inputProvider, MoveCornerVM vm, int pointIndex, Func<double> tolerance) : base(inputProvider)
        {
            ViewModel = vm;
            Index = pointIndex;
            _tolerance = tolerance;
        }

        public override void Execute()
        {
            // The new location is picked relative to the corner's current position; a cancelled
            // pick leaves the shape unchanged.
            var location = InputProvider.GetRefPoint(ViewModel.Shape[Index], true);
            if (location.HasValue)
                ViewModel.MoveCorner(Index, location.Value, _tolerance());
        }
    }

    public class MoveCornerTool<T, TP> : SelectionInputTool<T, MoveCornerVM<T, TP>> where T : IPolygonShape
                                                                                        where TP : IPolygonInputSelectionVM<T>, IInputMode
    {
        public MoveCornerTool(MoveCornerVM<T, TP> inputVm) : base(inputVm)
        {
        }

        /// <summary>
        /// Corners within fifteen pixel sizes of the cursor count as hit.
        /// </summary>
        protected override double Tolerance { get => InputProvider.PixelSize * 15; }

        protected override bool OnSelectedEntityClick(T entity, DALSARIO.Geometry.PointD location)
        {
            int index = ViewModel.CornerIndexAt(location, Tolerance);
            // An index of -1 means no corner is near, and returning false reports the click as not
            // handled here.
            if (index != -1)
            {
                DoAction(new MoveCornerAction(InputProvider, ViewModel, index, () => InputProvider.PixelSize * 2));
                return true;
            }
            else return false;
        }

        public override void OnMouseMove(vdMouseEventArgs e)
        {
            // The pen cursor is shown only while hovering a corner with no window selection in
            // progress.
            if (IsWindowSelecting(e) || ViewModel.CornerIndexAt(e.Location, Tolerance) == -1)
            {
                OnMouseMove(e, true);
            }
            else
            {
                OnMouseMove(e, false);
                InputProvider.SetCursor(DALSARIO.MiTS.Common.VM.Various.CursorEnum.Pen);
            }
        }
    }
}
