/*
 * Edits a selected polygon's corners. Hovering marks the corner within Tolerance of the cursor as
 * selected. Clicking that same corner removes it, and clicking on an edge starts an
 * AddCornerAction for that edge. Tolerance is 15 pixels, converted to world units through the
 * provider's PixelSize.
 */
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.Data.Entities;
using DALSARIO.MiTS.Common.VM.InputModes;
using DALSARIO.MiTS.Common.VM.Tabs;
using VectorDraw.Professional.vdObjects;

namespace DALSARIO.MiTS.Common.UI.SF.Input
{
    public class AddRemoveCornerTool<T, TP> : SelectionInputTool<T, AddRemoveCornerVM<T, TP>> where T : IPolygonShape
        where TP : IPolygonInputSelectionVM<T>, IInputMode
    {
        protected override double Tolerance => InputProvider.PixelSize * 15;

        public AddRemoveCornerTool(AddRemoveCornerVM<T, TP> inputVm) : base(inputVm)
        {
            // -1 means that no corner is selected; OnSelectedEntityClick and OnMouseMove use the
            // same value.
            inputVm.SelectedCornerIndex = -1;
        }
        

        protected override bool OnSelectedEntityClick(T entity, PointD location)
        {
            int corner = ViewModel.CornerIndexAt(location,Tolerance);
            // Removal needs the click to land on the corner that OnMouseMove already selected, so
            // a corner is removed only after it has been hovered.
            if (corner != -1 && ViewModel.SelectedCornerIndex == corner)
            {
                ViewModel.RemoveCorner(corner);
                ViewModel.SelectedCornerIndex = -1;
                return true;
            }

            int index = ViewModel.LineIndexAt(location, Tolerance);
            if (index != -1)
            {
                DoAction(new AddCornerAction(InputProvider,ViewModel,index));
                return true;
            }

            ViewModel.SelectedCornerIndex = -1;
            return false;
        }

        public override void OnMouseMove(vdMouseEventArgs e)
        {
            var index = ViewModel.CornerIndexAt(e.Location, Tolerance);
            ViewModel.SelectedCornerIndex = index;
            if (IsWindowSelecting(e) || index == -1)
            {
                base.OnMouseMove(e, true);
            }
            else
            {
                base.OnMouseMove(e, false);
                InputProvider.SetCursor(Common.VM.Various.CursorEnum.Crosshair);
            }
        }

    }
}
