/*
 * Captures the element that has keyboard focus in the first application window and later hands
 * focus back to it, so SetFocusElement restores whatever the latest GetFocusElement call saved.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.VM;
using Syncfusion.Windows.Shared;
using Syncfusion.Windows.Tools.Controls;
using System.Windows;
using System.Windows.Input;

namespace DALSARIO.MiTS.Common.UI.SF
{
    public class WPFWindowElement : IUIElement
    {
        /// <summary>
        /// Holds the element saved by GetFocusElement; it stays null until that method runs.
        /// </summary>
        IInputElement inputElement;
        public void GetFocusElement() => inputElement = FocusManager.GetFocusedElement(Application.Current.Windows[0]);
        public void SetFocusElement() => FocusManager.SetFocusedElement(Application.Current.Windows[0], inputElement);
    }
}
