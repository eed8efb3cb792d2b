/*
 * Reports the modifier keys from the live WPF keyboard state on each read.
 */
using System.Windows.Input;

namespace DALSARIO.MiTS.Common.UI.SF.Input
{
    public class RealKeyboard : IKeyboard
    {
        public ModifierKeys Modifiers => Keyboard.Modifiers;
    }
}
