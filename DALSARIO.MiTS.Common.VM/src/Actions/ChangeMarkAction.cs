/*
 * Undoable change of an entity's Mark property, handed to SetPropertyAction by property name.
 */
using DALSARIO.Library.ActionsManager.Actions;
using DALSARIO.MiTS.Common.Data;

namespace DALSARIO.MiTS.Common.VM.Actions
{
    public class ChangeMarkAction
        : SetPropertyAction
    {
        public ChangeMarkAction(IMarkedEntity entity, string mark)
            : base(entity, "Mark", mark)
        {
        }
    }
}
