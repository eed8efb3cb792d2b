/*
 * View model for the application menu: application menu buttons, menu tabs, contextual tab groups,
 * recent projects and the currently selected tab, which can be set.
 */
using DALSARIO.MiTS.Common.VM.Menu;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DALSARIO.MiTS.Common.VM.Menu.Commands;
using DALSARIO.MiTS.Common.VM.Various;

namespace DALSARIO.MiTS.Common.VM
{
    public interface IMenuVM
    {
        IEnumerable<IApplicationMenuItem> ApplicationMenuButtons { get; }

        IEnumerable<Tab> MenuTabs { get; }

        /// <summary>
        /// An observable collection, so bound views see contextual groups that are added or removed
        /// later.
        /// </summary>
        ObservableCollection<ContextTabGroup> ContextTabGroups { get; }

        RecentProjectsVM ApplicationMenuItems { get; }

        Tab SelectedTab { get; set; }
    }
}
