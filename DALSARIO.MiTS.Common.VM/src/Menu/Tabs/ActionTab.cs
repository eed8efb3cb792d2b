/*
 * Builds the 'Actions' tab from an auto-fix group and a move group, placed in that order whatever
 * the constructor's argument order.
 */
using System.Collections.ObjectModel;
using DALSARIO.MiTS.Common.VM.Menu.Groups;

namespace DALSARIO.MiTS.Common.VM.Menu.Tabs
{
    public class ActionTab : Tab
    {
        public ActionTab(BatchMoveGroup batchMoveMoveGroup, AutoFixGroup autoFixGroup)
        {
            Header = "Actions";
            Groups = new ObservableCollection<Group>
            {
                autoFixGroup,
                batchMoveMoveGroup
            };
        }
    }
}
