/*
 * Shows a property item's color in a ContentPresenter and keeps the item updated when that color
 * is changed in place. Attach binds the presenter one-way to Value.Color and starts a
 * ColorChangedListener on the current ColorWrapper. When that color raises PropertyChanged, the
 * listener builds a fresh ColorWrapper from the item's current color, assigns it as the item's
 * Value and starts a new listener on it. Create must run before Attach, since Attach binds the
 * presenter stored by Create.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Reflection;
using System.Windows.Media;
using Syncfusion.Windows.PropertyGrid;
using DALSARIO.MiTS.Common.VM.Tabs.PropertyEditors;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs.PropertyEditors
{
    public class ColorEditor : ITypeEditor
    {
        private ContentPresenter presenter;

        public void Attach(PropertyViewItem property, PropertyItem info)
        {
            var binding = new Binding("Value.Color")
            {
                Mode = BindingMode.OneWay,
                UpdateSourceTrigger = UpdateSourceTrigger.LostFocus,
                Source = info
            };
            BindingOperations.SetBinding(presenter, ContentPresenter.ContentProperty, binding);
            // The binding is one-way in every case; read-only properties additionally get a
            // disabled presenter.
            presenter.IsEnabled = info.CanWrite;

            // Value must be a non-null ColorWrapper, or the cast or the listener's subscription
            // throws. The listener is not stored; its handler on the color's PropertyChanged event
            // keeps it reachable.
            new ColorChangedListener(info, (ColorWrapper)info.Value);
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

        private class ColorChangedListener
        {
            private readonly PropertyItem _info;
            private readonly ColorWrapper _wrapper;

            public ColorChangedListener(PropertyItem info, ColorWrapper wrapper)
            {
                _info = info;
                _wrapper = wrapper;
                _wrapper.Color.PropertyChanged += OnColorChanged;
            }

            private void OnColorChanged(object sender, EventArgs e)
            {
                // Reads the color from the item's current Value, not from the wrapper this
                // listener was given.
                var wrapper = new ColorWrapper(((ColorWrapper)_info.Value).Color.Color);
                _info.Value = wrapper;
                // Each replacement wrapper gets its own listener, so later edits to the new color
                // are caught as well.
                new ColorChangedListener(_info, wrapper);
            }
        }
    }
}
