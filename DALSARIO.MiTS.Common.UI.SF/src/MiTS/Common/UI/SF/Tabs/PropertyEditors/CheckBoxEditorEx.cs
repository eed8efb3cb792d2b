/*
 * Provides a property-grid editor that shows a check box bound to the property item's value and
 * writes each change back as soon as the check state changes. Either Create overload builds the
 * check box and keeps it in a field, so Create must run before Attach binds it. Detach clears the
 * bindings and then disposes the PropertyViewItem that Attach remembered.
 */
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Syncfusion.Windows.PropertyGrid;
using DALSARIO.MiTS.Common.UI.SF.WpfUtilities;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs.PropertyEditors
{
    public class CheckBoxEditorEx : BaseTypeEditor
    {
        private PropertyViewItem propertyViewItem;
        private CheckBox checkBox;

        public override void Attach(PropertyViewItem property, PropertyItem info)
        {
            // The base class builds the binding; only its update trigger is changed here.
            var binding = base.CreatePropertyInfoBinding(info, checkBox);
            // Pushes every toggle of IsChecked to the source immediately.
            binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            
            if (info.CanWrite)
            {
                // Only writable properties lose the focus rectangle; read-only ones keep the
                // default focus visual.
                checkBox.FocusVisualStyle = null;
            }
            BindingOperations.SetBinding(checkBox, CheckBox.IsCheckedProperty, binding);
            propertyViewItem = property;
        }

        public override object Create(PropertyInfo propertyInfo)
        {
            return this.CreateEditor();
        }

        public override object Create(PropertyDescriptor PropertyDescriptor)
        {
            return this.CreateEditor();
        }

        private CheckBox CreateEditor()
        {
            checkBox = new CheckBox
            {
                Margin = new Thickness(3, 0, 0, 0),
                VerticalAlignment = VerticalAlignment.Center
            };
            return checkBox;
        }

        public override void Detach(PropertyViewItem property)
        {
            if (checkBox != null)
            {
                BindingOperations.ClearBinding(checkBox, CheckBox.IsCheckedProperty);
                // Also removes any other binding still set on the check box.
                BindingOperations.ClearAllBindings(checkBox);
            }
            checkBox = null;
            if (propertyViewItem != null)
            {
                // Disposes the PropertyViewItem stored in Attach, not the one passed to Detach.
                propertyViewItem.Dispose();
                propertyViewItem = null;
            }
        }
    }
}
