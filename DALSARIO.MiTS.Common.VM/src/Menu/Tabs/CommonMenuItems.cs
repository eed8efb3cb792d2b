/*
 * Bundles the menu parts shared across the application so they can be handed around as one object.
 * These are the view, options, help and CAD tabs, the application menu buttons and the recent
 * projects list. The constructor only stores what it is given.
 */
using DALSARIO.MiTS.Common.VM.Various;

namespace DALSARIO.MiTS.Common.VM.Menu.Tabs
{
    public class CommonMenuItems
    {

        public ViewTab ViewTab { get; }
        public OptionsTab OptionsTab { get; }
        public HelpTab HelpTab { get; }

        public CADTab CADTab { get; }

        //Both of them can NOT be null
        public ApplicationMenuButtons AppMenuButtons { get; }
        public RecentProjectsVM RecentProjects { get; }

        public CommonMenuItems(
            ViewTab view,
            ApplicationMenuButtons appMenu,
            OptionsTab options,
            HelpTab help,
            RecentProjectsVM recentProjects,
            CADTab cad)
        {
            ViewTab = view;
            OptionsTab = options;
            HelpTab = help;
            CADTab= cad;
            AppMenuButtons = appMenu;
            RecentProjects = recentProjects;
        }
    }
}
