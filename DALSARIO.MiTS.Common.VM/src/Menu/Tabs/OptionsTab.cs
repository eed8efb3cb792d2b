/*
 * Builds the 'Options' tab with a single group holding the parameters button and a program
 * settings button.
 */
using System.Collections.ObjectModel;
using DALSARIO.MiTS.Common.VM.Menu.Buttons;
using DALSARIO.MiTS.Common.VM.Menu.Commands;

namespace DALSARIO.MiTS.Common.VM.Menu.Tabs
{
    public class OptionsTab : Tab
    {
        public OptionsTab(ParametersButton param, UserSettingsCommand settings)
        {
            Header = "Options";
            IconKey = "optionsTab";
            Groups = new ObservableCollection<Group>
            {
                new Group()
                {
                    // This group gets no Header. The settings button is built here around the
                    // command passed in, while the parameters button arrives ready-made.
                    Buttons = new ObservableCollection<IRibbonItem>()
                    {
                        param,
                        new Button(settings)
                        {
                            Label = "Program Settings",
                            IconKey = "programsettings"
                        }
                    }
                }
            };
        }
    }
}
