/*
 * Builds the 'CAD' tab: a 'Tools' group made here from the two measuring buttons, followed by the
 * navigation group passed in.
 */
using System.Collections.ObjectModel;
using DALSARIO.MiTS.Common.VM.Menu.Buttons;
using DALSARIO.MiTS.Common.VM.Menu.Groups;

namespace DALSARIO.MiTS.Common.VM.Menu.Tabs
{
    public class CADTab : Tab
    {
        public CADTab(NavigationGroup navigation, MeasureButton measure, MeasureAreaButton measureArea)
        {
            Header = "CAD";
            Groups = new ObservableCollection<Group>
            {
                new Group() { Header = "Tools", Buttons = new ObservableCollection<IRibbonItem>() { measure, measureArea } },
                navigation,
            };
        }
    }
}
