/*
 * Builds the Actions ribbon group from the injected Undo and Redo commands. Each is wrapped in a
 * plain Button with its label and icon key, Undo first.
 */
using DALSARIO.MiTS.Common.VM.Menu.Commands;
using System.Collections.ObjectModel;

namespace DALSARIO.MiTS.Common.VM.Menu.Groups
{
    public class UndoRedoGroup : Group
    {
        public UndoRedoGroup(Undo undo, Redo redo)
        {
            Header = "Actions";
            Buttons = new ObservableCollection<IRibbonItem>(
                    new IRibbonItem[]
                    {
                    new Button(undo) { Label = "Undo" ,IconKey="undo" },
                    new Button(redo) { Label = "Redo" ,IconKey="redo" }
                    }
                );
        }
    }
}
