using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.VM;
using DALSARIO.MiTS.Common.VM.InputModes;
using DALSARIO.MiTS.Common.VM.Menu;
using DALSARIO.MiTS.Common.VM.Menu.Groups;
using DALSARIO.MiTS.Common.VM.Menu.Tabs;
using DALSARIO.MiTS.Common.VM.Various;
using DALSARIO.MiTS.Data;

namespace DALSARIO.MiTS
{
    /// <summary>
    /// The program's ribbon: the Input and Actions tabs, then the common View, CAD, Options and Help
    /// tabs; the application menu holds the file buttons and the recent projects.
    /// </summary>
    public class MiTSMenuVM : ObservableObject, IMenuVM
    {
        public MiTSMenuVM(MiTSInputTab input, ActionTab actions, CommonMenuItems common)
        {
            MenuTabs = new Tab[] { input, actions, common.ViewTab, common.CADTab, common.OptionsTab, common.HelpTab };
            ApplicationMenuButtons = common.AppMenuButtons.Buttons;
            ApplicationMenuItems = common.RecentProjects;
            SelectedTab = input;
        }

        public IEnumerable<IApplicationMenuItem> ApplicationMenuButtons { get; }

        public IEnumerable<Tab> MenuTabs { get; }

        public ObservableCollection<ContextTabGroup> ContextTabGroups { get; } = new ObservableCollection<ContextTabGroup>();

        public RecentProjectsVM ApplicationMenuItems { get; }

        public Tab SelectedTab
        {
            get => Get<Tab>();
            set => Set(value);
        }
    }

    /// <summary>
    /// The Input tab: undo/redo, file and selection, then the project's Analyse button and the
    /// exports, and the views last.
    /// </summary>
    public class MiTSInputTab : InputTab
    {
        public MiTSInputTab(UndoRedoGroup undoRedo, FileGroup file, SelectionGroup selection, CommonViewGroup view, ProjectGroup project, ExportGroup export)
            : base(undoRedo, file, selection, view, project, export)
        {
        }
    }

    /// <summary>
    /// The Actions tab's move buttons, which move entities of the open MiTS project.
    /// </summary>
    public class MiTSBatchMoveGroup : BatchMoveGroup<Project, MiTSProjectInstance>
    {
        public MiTSBatchMoveGroup(ProjectState state, Func<MiTSProjectInstance, ProgramStatus, MoveEntityType, MoveEntitiesVM<Project>> vmFactory)
            : base(state, vmFactory)
        {
        }
    }
}
