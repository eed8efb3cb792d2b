/*
 * Writes a one-line description of whatever element has keyboard focus into a ProgramStatus
 * message. A null status does nothing. Otherwise the message says that nothing has focus, or names
 * a FrameworkElement or FrameworkContentElement by its Name, falling back to its type name when
 * Name is empty. Any other focused element is described by its type alone.
 */
using DALSARIO.MiTS.Common.Data;
using System.Windows;
using System.Windows.Input;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs
{
  public static class DumpFocusHelper
  {
    public static void DumpFocus ( ProgramStatus statusVM )
    {
      if (statusVM == null)
        return;
      IInputElement focusedElement = Keyboard.FocusedElement;
      if (focusedElement == null)
        statusVM.Message = "Nobody has focus";
      else
      {
        FrameworkElement element = focusedElement as FrameworkElement;
        if (element != null)
        {
          // A null or empty Name falls back to the full type name, for example
          // "System.Windows.Controls.TextBox".
          string str = element.Name != null && element.Name.Length > 0 ? element.Name : element.GetType().ToString();
          statusVM.Message = string.Format("FrameworkElement - {0}", str);
        }
        else
        {
          FrameworkContentElement element2 = focusedElement as FrameworkContentElement;
          if (element2 != null)
          {
            string str = element2.Name != null && element2.Name.Length > 0 ? element2.Name : element2.GetType().ToString();
            statusVM.Message = string.Format("FrameworkContentElement - {0}", str);
          }
          else
            statusVM.Message = string.Format("Element of type {0} has focus", focusedElement.GetType().ToString());
        }
      }
    }
  }
}
