using System;
using DALSARIO.Library.Mvvm.Commands;

namespace DALSARIO.MiTS.Common.VM.Menu
{
    /// <summary>
    /// Represents a Button Commands that requires specified conditions to be met in order to be enabled.
    /// </summary>
    public abstract class ConditionalButton : Button
    {
        /// <summary>
        /// Checks if the conditions are met
        /// </summary>
        /// <returns></returns>
        protected abstract bool CanExecute { get; }

        /// <summary>
        /// To be called when the command is executed.
        /// </summary>
        protected abstract void Action();

        public ConditionalButton()
        {
            // The command watches the CanExecute property by name, so a subclass that raises a
            // change for CanExecute re-evaluates whether the button is enabled.
            Command = new ObservingConditionalCommand(this, nameof(CanExecute), Action);
        }
    }
}
