/*
 * Base for actions that move the entities chosen in a MoveEntitiesVM; it exposes the view model's
 * Profile and leaves the base point and tooltip text to subclasses.
 */
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.VM.InputModes;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.VM.Various;

namespace DALSARIO.MiTS.Common.UI.SF.Input
{
    public abstract class MoveEntitiesBaseAction<T> : BaseInputAction where T : class, IProject
    {
        protected MoveEntitiesVM<T> ViewModel { get; }
        public PolygonD Profile => ViewModel.Profile;
        public abstract PointD? BasePoint { get; }
        public abstract string ToolTip { get; }

        protected MoveEntitiesBaseAction(IUserInputProvider inputProvider,
            MoveEntitiesVM<T> vm) : base(inputProvider)
        {
            ViewModel = vm;
        }
    }
}
