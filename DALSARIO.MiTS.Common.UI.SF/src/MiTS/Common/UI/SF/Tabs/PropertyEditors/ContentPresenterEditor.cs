/*
 * Edits a property by making its value the content of a content presenter, so whatever template
 * that value has renders as the editor, bound two-way to the grid item's Value. Create must run
 * before Attach, because Attach uses the presenter that Create stores. Detach clears the binding
 * and drops the presenter.
 */
using DALSARIO.MiTS.Common.VM.Tabs.PropertyEditors;
using Syncfusion.Windows.PropertyGrid;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs.PropertyEditors
{
    public class ContentPresenterEditor : ITypeEditor
    {
        ContentPresenter presenter;

        public void Attach(PropertyViewItem property, PropertyItem info)
        {
            var binding = new Binding("Value") { Mode = BindingMode.TwoWay, Source = info, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, ValidatesOnExceptions = true, ValidatesOnDataErrors = true };

            // A read-only property disables the presenter, so its content can't be edited even
            // though the binding is two-way.
            presenter.IsEnabled = info.CanWrite;

            var bindingExpression = BindingOperations.SetBinding(presenter, ContentPresenter.ContentProperty, binding);
        }

        public object Create(PropertyInfo propertyInfo)
        {
            presenter = new ContentPresenter();
            
            return presenter;
        }

        public void Detach(PropertyViewItem property)
        {
            if (presenter != null)
            {
                BindingOperations.ClearBinding(presenter, ContentPresenter.ContentProperty);
            }
            presenter = null;
        }
    }
}
