/*
 * Starts a move when the user clicks a selected entity, with a tolerance of six pixels in world
 * units.
 */
using DALSARIO.MiTS.Common.VM.InputModes;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.VM;

namespace DALSARIO.MiTS.Common.UI.SF.Input
{
    public class MoveEntitiesTool<T, VM> : SelectionInputTool<T, MoveEntitiesVM<T>>
        where T : class, IProject 
        where VM : class, IProjectInstance
    {

        public MoveEntitiesTool(MoveEntitiesVM<T> vm) : base(vm)
        {
        }

        protected override double Tolerance => InputProvider.PixelSize * 6;

        protected override bool OnSelectedEntityClick(T entity, DALSARIO.Geometry.PointD location)
        {
            bool flag = ViewModel.SelectEntityToMove();
            // When the view model declines the selection, the click still counts as handled, but
            // no action runs.
            if (!flag)
            {
                return true;
            }

            IInputAction action;
            // Every mode other than ByPoint uses the coordinate action; ByPoint uses the
            // point-based one.
            if (ViewModel.MoveEntity != Common.VM.InputModes.MoveEntityType.ByPoint)
            {
                action = new MoveEntitiesCoordinateAction<T>(InputProvider, ViewModel);
            }
            else
            {
                action = new MoveEntitiesAction<T>(InputProvider, ViewModel);
            }

            DoAction(action);
            return true;

        }
    }
}
