/*
 * Builds the start page shown while no project is open. It wires the recent projects list, the New
 * and Open buttons, and three support buttons (Video Tutorial, Manual, About) to injected
 * commands, and adds a news panel. The page only arranges these commands and does not run any
 * logic of its own. MainWindowVM obtains it through its StartPageFactory.
 */
namespace DALSARIO.MiTS.Common.VM
{
    using System.Collections.Generic;

    using DALSARIO.Library.Mvvm;
    using DALSARIO.MiTS.Common.VM.Menu.Commands.FileCommands;
    using DALSARIO.MiTS.Common.VM.Menu.Commands;
    using DALSARIO.MiTS.Common.VM.Various;


    public class StartPageVM : ObservableObject
    {
        public StartPageVM(
            RecentProjectsVM recentProjects,
            New newCommand,
            Open open,
            VideoTutorialCommand video,
            ManualCommand manual,
            AboutCommand about)
        {
            this.RecentProjects = recentProjects;

            this.NewButton = new StartPageButtonVM()
            {
                Text = "New",
                ImageSource = "AppMenu_new",
                Command = newCommand
            };

            this.OpenButton = new StartPageButtonVM()
            {
                Text = "Open",
                ImageSource = "AppMenu_open",
                Command = open
            };

            // The support buttons are exposed through SupportButtons in this order: Video
            // Tutorial, Manual, About.
            this.SupportButtons = new List<StartPageButtonVM>()
            {
                new StartPageButtonVM()
                {
                    Text = "Video Tutorial",
                    ImageSource = "tutorial",
                    Command = video
                },

                new StartPageButtonVM()
                {
                    Text = "Manual",
                    ImageSource = "manual",
                    Command = manual
                },

                new StartPageButtonVM()
                {
                    Text = "About",
                    ImageSource = "about",
                    Command = about
                }
            };

            // The news panel is created here directly rather than injected.
            this.NewsVM = new NewsPanelVM();
        }

        /// <summary>
        /// The only member that is both settable and observable; the buttons and news panel are
        /// fixed at construction.
        /// </summary>
        public RecentProjectsVM RecentProjects
        {
            get => this.Get<RecentProjectsVM>();
            set => this.Set(value);
        }

        public StartPageButtonVM NewButton { get; }

        public StartPageButtonVM OpenButton { get; }

        public IEnumerable<StartPageButtonVM> SupportButtons { get; }

        public NewsPanelVM NewsVM { get; }
    }
}
