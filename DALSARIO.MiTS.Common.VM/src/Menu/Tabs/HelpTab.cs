/*
 * Builds the 'Help' tab out of four groups: guides (blog, manual, video tutorial), about (about
 * box, hardlock info), support (status email, diagnostics) and application updates. Most buttons
 * wrap a command passed in and so take that command's tooltip. The hardlock button instead wraps a
 * command built here that opens a dialog through the dialog service.
 */
using System.Collections.ObjectModel;
using DALSARIO.Library.Mvvm.Commands;
using DALSARIO.MiTS.Common.VM.Menu.Commands;
using DALSARIO.MiTS.Common.VM.Dialogs;
using DALSARIO.Protection;

namespace DALSARIO.MiTS.Common.VM.Menu.Tabs
{
    public class HelpTab : Tab
    {
        public HelpTab(
            LaunchProcessCommand.Factory launchCommand,
            IDialogService dialogSvc,
            Protection.Protection protection,
            SupportCommand support,
            GetDiagnosticCommand diagnostic,
            VideoTutorialCommand video,
            ManualCommand manual,
            BlogCommand blog,
            UpdateCommand update,
            AboutCommand about)
        {
            Header = "Help";
            IconKey = "helpTab";
            Groups = new ObservableCollection<Group>
            {
                new Group() {
                    // Labels and icon keys are set in initializers, which run after the Button
                    // constructor has copied the command's tooltip.
                    Header = "Guides",
                    Buttons = new ObservableCollection<IRibbonItem>()
                    {
                        new Button(blog) {
                            Label = "Blog",
                            IconKey = "faq",
                        },
                        new Button(manual) {
                            Label = "Manual",
                            IconKey = "manual",
                        },
                        new Button(video) {
                            Label = "Video Tutorial",
                            IconKey = "tutorial",
                        },
                    },
                },
                new Group() {
                    Header = "About",
                    Buttons = new ObservableCollection<IRibbonItem>()
                    {
                        new Button(about) {
                            Label = "About",
                            IconKey = "about",
                        },
                        new Button(new SimpleCommand(() => dialogSvc.ShowDialog(new HardlockDialogVM(protection.CurrentHardlock?.HardlockInfo, dialogSvc)))) {
                            // This button's command looks up the current hardlock when it is
                            // clicked, not when the tab is built. With no current hardlock, the
                            // dialog receives null info.
                            Label = "Hardlock",
                            IconKey = "hardlock",
                        },
                    },
                },
                new Group() {
                    Header = "Support",
                    Buttons = new ObservableCollection<IRibbonItem>()
                    {
                        new Button(support) {
                            // Both support buttons share the 'support' icon and differ only by
                            // label and command.
                            Label = "Email App. Status",
                            IconKey = "support",
                        },
                        new Button(diagnostic) {
                            Label = "Collect Diagnostic",
                            IconKey = "support",
                        }
                    },
                },
                new Group() {
                    Header = "Application",
                    Buttons = new ObservableCollection<IRibbonItem>()
                    {
                        new Button(update) {
                            // Like the other passed-in commands, the update command supplies this
                            // button's tooltip.
                            Label = "Check Update",
                            IconKey = "update",
                        }
                    },
                },
            };
        }
    }
}
