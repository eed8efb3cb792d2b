/*
 * Picks a data template for spreadsheet cells by asking the subclass first and otherwise falling
 * back to the DefaultSpreadInputContent resource looked up from the container. FindResource throws
 * if that key cannot be found.
 */
using System.Windows;
using System.Windows.Controls;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs.SpreadInput
{
    public abstract class SpreadInputTemplateSelector : DataTemplateSelector
    {
        public abstract DataTemplate? SelectCustomDataTemplate(object item, DependencyObject container);

        public override DataTemplate? SelectTemplate(object item, DependencyObject container)
        {
            var result = SelectCustomDataTemplate(item, container);
            if (result != null)
            {
                return result;
            }
            var element = container as FrameworkElement;
            return (DataTemplate?)element!.FindResource("DefaultSpreadInputContent");
        }
    }
}
