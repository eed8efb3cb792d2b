/*
 * Abstract action that stores the view model and the point entity it was built for; Execute stays
 * abstract, so each subclass supplies the move itself.
 */
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.Data.Entities;
using DALSARIO.MiTS.Common.VM.InputModes;
using DALSARIO.MiTS.Common.VM.Tabs;
using DALSARIO.MiTS.Common.VM.Various;

namespace DALSARIO.MiTS.Common.UI.SF.Input
{
    public abstract class MoveEntityAction<E, VM> : BaseInputAction where E : IPointEntity where VM : IMoveVM<E>, IInputSelectionVM<E>
    {
        private readonly E _entity;
        private readonly VM _vm;

        public MoveEntityAction(IUserInputProvider inputProvider, VM vm, E entity) : base(inputProvider)
        {
            _vm = vm;
            _entity = entity;
        }
        
    }
}
