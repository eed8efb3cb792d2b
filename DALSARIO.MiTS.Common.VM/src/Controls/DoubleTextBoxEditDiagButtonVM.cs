/*
 * Edit-button view model for one numeric property shared by a set of entities. Value reads the
 * property from every entity and shows it only when all of them agree. Setting Value builds one
 * update action per entity and runs them together as one composite action through the action
 * manager. Editing is allowed whenever at least one entity exists.
 */
using System.Linq;
using DALSARIO.Library.ActionsManager.Actions;
using DALSARIO.Library.ActionsManager.Interfaces;
using DALSARIO.MiTS.Common.VM.Dialogs;

namespace DALSARIO.MiTS.Common.VM.Controls
{
    public abstract class DoubleTextBoxEditDiagButtonVM : EditPropertiesDiagButtonVM<object>
    {
        protected DoubleTextBoxEditDiagButtonVM(System.Collections.Generic.IEnumerable<object> entities,
            IDialogService dialogService, IActionManager actionManager)
            : base(entities, dialogService, actionManager)
        {
        }

        public abstract IAction CreateUpdateAction(object entity, double value);

        public override bool CanEdit
        {
            get { return Entities.Any();}
        }

        protected abstract double GetProperty(object entity);

        public virtual double? Value
        {
            get
            {
                // Take(2) stops as soon as a second distinct value appears. For example, 3.0, 3.0
                // gives one element and returns 3, while 3.0, 4.0 gives two and returns null.
                var array = Entities.Select(GetProperty).Distinct().Take(2).ToArray();
                if (array.Length == 1)
                    return array[0];
                else
                    return null;
            }

            set
            {
                // The setter needs a non-null value, because value.Value throws
                // InvalidOperationException on null.
                var acts = new System.Collections.Generic.List<IAction>();
                foreach (var entity in Entities)
                    acts.Add(CreateUpdateAction(entity, value.Value));

                // Null actions from CreateUpdateAction are dropped; unlike DoEdit, the composite
                // is executed even when none remain.
                ActionManager.ExecuteAction(new CompositeAction(acts.Where(a => a != null)));
            }
        }
    }
}
