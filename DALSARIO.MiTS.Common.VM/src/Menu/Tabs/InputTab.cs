/*
 * Base for input tabs. The group order is always undo/redo, file and selection, then any extra
 * groups in the order given, with the view group last. For example, two extras A and B give six
 * groups ending A, B, view.
 */
using System.Collections.ObjectModel;
using DALSARIO.MiTS.Common.VM.Menu.Groups;

namespace DALSARIO.MiTS.Common.VM.Menu.Tabs
{
    public abstract class InputTab : Tab
    {

        protected InputTab(UndoRedoGroup undoRedo, FileGroup file, SelectionGroup selection, CommonViewGroup view, params Group[] intermediateGroups)
        {
            Header = "Input";
            IconKey = "inputTab";
            Groups = new ObservableCollection<Group>
            {
                undoRedo,
                file,
                selection
            };
            foreach (var g in intermediateGroups)
                Groups.Add(g);
            Groups.Add(view);
        }
    }
}
