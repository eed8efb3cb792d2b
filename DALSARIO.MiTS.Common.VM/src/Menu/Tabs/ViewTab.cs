/*
 * Builds the 'View' tab, which holds only the views group passed in.
 */
using System.Collections.ObjectModel;
using DALSARIO.MiTS.Common.VM.Menu.Groups;

namespace DALSARIO.MiTS.Common.VM.Menu.Tabs
{
    public class ViewTab : Tab
    {
        public ViewTab(AppearanceGroup appearance, ViewsGroup views)
        {
            Header = "View";
            Groups = new ObservableCollection<Group>
            {
                views
            };
        }
    }
}
