/*
 * Builds the 'Selection' ribbon group with three selection buttons, for normal, crossing-polygon
 * and window-polygon selection. All three commands share one project state.
 */
using System.Collections.ObjectModel;
using DALSARIO.MiTS.Common.VM.Menu.Buttons;
using DALSARIO.MiTS.Common.VM.Menu.Commands;

namespace DALSARIO.MiTS.Common.VM.Menu.Groups
{
    public class SelectionGroup : Group
    {
        public SelectionGroup(ProjectState projectState)
        {
            Header = "Selection";
            Buttons = new ObservableCollection<IRibbonItem>() {
                new SelectionButton(new NormalSelectionCommand(projectState)),
                new SelectionButton(new CrossPolygonSelectionCommand(projectState)),
                new SelectionButton(new WindowPolygonSelectionCommand(projectState))
            };
        }
    }
}
