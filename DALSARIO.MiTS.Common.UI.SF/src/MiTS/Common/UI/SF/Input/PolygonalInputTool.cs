/*
 * Adds a C shortcut to a polygon input tool: it runs the view model's CCloseCommand with the view
 * model as parameter and then finishes the current action.
 */
using DALSARIO.MiTS.Common.Data.Entities;
using DALSARIO.MiTS.Common.VM.InputModes;
using System.Windows.Input;

namespace DALSARIO.MiTS.Common.UI.SF.Input
{
    public abstract class PolygonalInputTool<T, VM> : SelectionInputTool<T, VM> where T : IPolygonShape
                                                                                where VM : PolygonalEntityInputVM, IInputSelectionVM<T>
    {
        protected PolygonalInputTool(VM vm) : base(vm)
        {
        }

        protected override ICommand Delete => ViewModel.Delete;
        private ICommand CCloseCommand => ViewModel.CCloseCommand;

        public override bool OnKeyDown(Key e)
        {
            // Keys handled by the base tool take precedence over C.
            if (base.OnKeyDown(e))
                return true;
            if (e == Key.C)
            {
                // If the command is missing or cannot run, C is reported as unhandled.
                if (CCloseCommand != null && CCloseCommand.CanExecute(null))
                {
                    CCloseCommand.Execute(ViewModel);
                    FinishAction();
                    return true;
                }
            }
            return false;
        }
    }
}
