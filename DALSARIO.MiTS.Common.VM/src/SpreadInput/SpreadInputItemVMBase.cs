/*
 * Base for spreadsheet-style item view models that turn a property edit into an action. DoUpdate,
 * called from a setter, asks GetUpdateAction whether the value really changes. If it does, the
 * subclass-built action runs through the action manager.
 */
using System.Runtime.CompilerServices;
using DALSARIO.Library.ActionsManager.Actions;
using DALSARIO.Library.ActionsManager.Interfaces;
using DALSARIO.Library.Mvvm;
using System.Collections.Generic;

namespace DALSARIO.MiTS.Common.VM.SpreadInput
{
    public abstract class SpreadInputItemVMBase : ObservableObject, ISpreadInputItemVM
    {
		protected readonly IActionManager _actionManager;
        protected abstract IAction CreateUpdateAction(object newValue, string property);

        protected SpreadInputItemVMBase(IActionManager actionManager)
		{
			_actionManager = actionManager;
		}

	    protected void DoUpdate(object newValue, [CallerMemberName] string property = null)
	    {
		    IAction update = GetUpdateAction(newValue, property);
		    if(update != null)
			    _actionManager.ExecuteAction(update);
	    }

	    public IAction GetUpdateAction(object newValue, string property)
        {
            // The current value is read by reflection under the calling property's name.
            var p = GetType().GetProperty(property);
            if (p.GetValue(this) is double && newValue is double)
            {
                // Doubles within 0.00001 count as unchanged: going from 1.000001 to 1.000005
                // differs by 0.000004 and yields no action.
                var diff = 0.00001;
                if (System.Math.Abs((double) p.GetValue(this) - (double) newValue) <= diff)
                    return null;
            }
            if (object.Equals(p.GetValue(this), newValue)) 
			    return null;

            return CreateUpdateAction(newValue, property);
        }

	    /// <summary>
	    /// By default the property is ignored and the actions are wrapped in a single composite.
	    /// </summary>
	    public virtual IAction CreateBatchAction(IEnumerable<IAction> actions, string property)
	    {
		    return new CompositeAction(actions);
	    }
    }
}
