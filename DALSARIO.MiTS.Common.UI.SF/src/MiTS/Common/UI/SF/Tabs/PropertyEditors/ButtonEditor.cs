/*
 * Supplies a Syncfusion property-grid editor that shows a single button whose Command is bound to
 * the edited property item. Create must run before Attach, because Attach binds the button that
 * Create stored in the field. Detach clears that binding and drops the reference. The generic
 * subclass binds one-way to the Edit command of an EditPropertiesDiagButtonVM value and enables
 * the button only when that value reports CanEdit.
 */
using System.Windows.Controls;
using System.Windows.Data;
using DALSARIO.MiTS.Common.VM.Controls;
using Syncfusion.Windows.PropertyGrid;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs.PropertyEditors
{
    public abstract class ButtonEditor<T> : ButtonEditor where T : EditPropertiesDiagButtonVM
    {
        protected override BindingMode Mode => BindingMode.OneWay;
        protected override string BindingPath(PropertyItem info) { return "Value.Edit"; }
        protected override bool IsEnabled(PropertyItem info)
        {
            // A value that is null or not an EditPropertiesDiagButtonVM leaves the button
            // disabled.
            return (info.Value as EditPropertiesDiagButtonVM)?.CanEdit ?? false;
        }
    }

    public abstract class ButtonEditor : ITypeEditor
    {
        private Button _button;

        protected abstract string BindingPath(PropertyItem info);
        protected virtual bool IsEnabled(PropertyItem info) => true;
        protected virtual BindingMode Mode => BindingMode.TwoWay;
        protected virtual object Content => "Edit ...";

        public void Attach(PropertyViewItem property, PropertyItem info)
        {
            // The source is the PropertyItem itself, so a path such as "Value.Edit" is resolved
            // through its Value.
            var binding = new Binding(BindingPath(info)) { Mode = Mode, Source = info };
            var bindingExpressionBase = BindingOperations.SetBinding(_button, Button.CommandProperty, binding);
            // Enabled state is read once here as a plain value; it is not bound, so later changes
            // to CanEdit are not picked up.
            _button.IsEnabled = IsEnabled(info);
        }

        public object Create(System.Reflection.PropertyInfo propertyInfo)
        {
            _button = new Button { Content = Content };
            
            return _button;
        }

        public void Detach(PropertyViewItem property)
        {
            if (_button != null)
            {
                BindingOperations.ClearBinding(_button, Button.CommandProperty);
            }
            _button = null;
        }
    }
}
