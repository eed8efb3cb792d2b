/*
 * Input commands that create a MoveEntitiesVM for moving a drawing, one subclass per
 * MoveEntityType. The base gives InputCommand a lambda that takes the project instance, reads
 * ProjectState.InputVM.ProgramStatus and passes both, with the fixed move type, to the injected
 * vmFactory. Each subclass only fixes the type, the label and the tooltip.
 */
using DALSARIO.Library.Mvvm.Commands;
using static DALSARIO.Library.Mvvm.ObservableObject;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.VM.Commands.Input;
using DALSARIO.MiTS.Common.VM.InputModes;
using DALSARIO.MiTS.Common.VM.Tabs;
using DALSARIO.MiTS.Common.VM.Various;
using System;

namespace DALSARIO.MiTS.Common.VM.Menu.Commands
{
    public abstract class MoveEntitiesCommand<T, VM> : InputCommand<MoveEntitiesVM<T>, VM> where T : class, IProject where VM : class, IProjectInstance
    {
        /// <summary>
        /// The lambda captures state rather than the status, so ProgramStatus is read each time a
        /// view-model is created, not once at construction.
        /// </summary>
        protected MoveEntitiesCommand(ProjectState state, MoveEntityType moveEntityType, string label, Func<VM, ProgramStatus, MoveEntityType, MoveEntitiesVM<T>> vmFactory) : base(state, p => vmFactory.Invoke(p, state.InputVM.ProgramStatus, moveEntityType))
        {
            Label = label;
        }

        public string Label { get; }
    }

    public class MoveEntitiesTranslationCommand<T, VM> : MoveEntitiesCommand<T, VM> where T : class, IProject where VM : class, IProjectInstance
    {
        public MoveEntitiesTranslationCommand(ProjectState state, Func<VM, ProgramStatus, MoveEntityType, MoveEntitiesVM<T>> vmFactory) : base(state, MoveEntityType.Translation, "Translation", vmFactory)
        {
        }

        public override object ToolTip => "Move the drawing by a certain {x,y} translation";
    }

    public class MoveEntitiesByPointCommand<T, VM> : MoveEntitiesCommand<T, VM> where T : class, IProject where VM : class, IProjectInstance
    {
        public MoveEntitiesByPointCommand(ProjectState state, Func<VM, ProgramStatus, MoveEntityType, MoveEntitiesVM<T>> vmFactory) : base(state, MoveEntityType.ByPoint, "By Point", vmFactory)
        {
        }

        public override object ToolTip => "Move the drawing by first specifying a base point, and then the point that base point moves to";
    }
}
