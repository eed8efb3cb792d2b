/*
 * Builds the ribbon group for moving entities, with two move buttons: one drives a translation
 * move and one a move by point. The non-generic base lets tabs such as ActionTab accept the group
 * without knowing its project types.
 */
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.VM.InputModes;
using DALSARIO.MiTS.Common.VM.Menu.Buttons;
using System;
using System.Collections.ObjectModel;

namespace DALSARIO.MiTS.Common.VM.Menu.Groups
{
    public abstract class BatchMoveGroup : Group
    {
    }

    public abstract class BatchMoveGroup<T, VM> : BatchMoveGroup
        where T : class, IProject
        where VM : class, IProjectInstance
    {
        /// <summary>
        /// Both commands receive the same state and vmFactory.
        /// </summary>
        protected BatchMoveGroup(ProjectState state, Func<VM, ProgramStatus, MoveEntityType, MoveEntitiesVM<T>> vmFactory)
        {
            Header = "Move";
            Buttons = new ObservableCollection<IRibbonItem>
            {
                new MoveButton<T, VM>(state, new Commands.MoveEntitiesTranslationCommand<T, VM>(state, vmFactory)),
                new MoveButton<T, VM>(state, new Commands.MoveEntitiesByPointCommand<T, VM>(state, vmFactory))
             };
        }
    }
}
