// Stand-in for Syncfusion's WPF property grid (Syncfusion.PropertyGrid.Wpf): a plain control that
// keeps the selected object, its custom editors and settings, and the editor interface that the
// code's editors implement. Rows are not generated or drawn.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Syncfusion.Windows.PropertyGrid
{
    public enum UpdateSourceMode { PropertyChanged, LostFocus }

    public interface ITypeEditor
    {
        void Attach(PropertyViewItem property, PropertyItem info);
        object Create(PropertyInfo propertyInfo);
        void Detach(PropertyViewItem property);
    }

    /// <summary>One property of the selected object: its value and description.</summary>
    public class PropertyItem : DependencyObject
    {
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register(nameof(Value), typeof(object), typeof(PropertyItem),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public object Value
        {
            get => GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public PropertyInfo PropertyInformation { get; set; }
        public PropertyDescriptor PropertyDescriptor { get; set; }
        public PropertyGrid PropertyGrid { get; set; }
        public ITypeEditor Editor { get; set; }
        public string Name => PropertyInformation?.Name ?? PropertyDescriptor?.Name;
        public Type PropertyType => PropertyInformation?.PropertyType ?? PropertyDescriptor?.PropertyType;
        public bool CanWrite => PropertyInformation?.CanWrite ?? !(PropertyDescriptor?.IsReadOnly ?? true);
    }

    public class PropertyViewItem : Control, IDisposable
    {
        public void Dispose() { }
    }

    public abstract class BaseTypeEditor : ITypeEditor
    {
        public abstract void Attach(PropertyViewItem property, PropertyItem info);
        public abstract object Create(PropertyInfo propertyInfo);
        public virtual object Create(PropertyDescriptor propertyDescriptor) => null;
        public abstract void Detach(PropertyViewItem property);

        /// <summary>A binding of the item's Value, two-way when the property can be written.</summary>
        protected Binding CreatePropertyInfoBinding(PropertyItem info, Control control) =>
            new Binding(nameof(PropertyItem.Value)) { Source = info, Mode = info.CanWrite ? BindingMode.TwoWay : BindingMode.OneWay };
    }

    /// <summary>Maps a property type to the editor built for it.</summary>
    public class CustomEditor
    {
        public bool HasPropertyType { get; set; }
        public Type PropertyType { get; set; }
        public Type EditorType { get; set; }
        public ITypeEditor Editor { get; set; }
        public object[] ConstructorParameters { get; set; }
    }

    public class CustomEditorCollection : ObservableCollection<CustomEditor>
    {
    }

    public class AutoGeneratingPropertyGridItemEventArgs : RoutedEventArgs
    {
        public int Order { get; set; }
        public new object OriginalSource { get; set; }
    }

    public delegate void AutoGeneratingPropertyGridItemEventHandler(object sender, AutoGeneratingPropertyGridItemEventArgs e);

    public class PropertyGrid : Control
    {
        public static readonly DependencyProperty SelectedObjectProperty =
            DependencyProperty.Register(nameof(SelectedObject), typeof(object), typeof(PropertyGrid),
                new PropertyMetadata(null, (d, e) => ((PropertyGrid)d).SelectedObjectChanged?.Invoke(d, e)));

        public object SelectedObject
        {
            get => GetValue(SelectedObjectProperty);
            set => SetValue(SelectedObjectProperty, value);
        }

        public event PropertyChangedCallback SelectedObjectChanged;
        public event AutoGeneratingPropertyGridItemEventHandler AutoGeneratingPropertyGridItem;

        public CustomEditorCollection CustomEditorCollection { get; } = new CustomEditorCollection();
        public ObservableCollection<string> HidePropertiesCollection { get; } = new ObservableCollection<string>();
        public PropertyItem SelectedPropertyItem { get; set; }
        public bool DisableAnimationOnObjectSelection { get; set; }
        public ListSortDirection? SortDirection { get; set; }
        public bool EnableToolTip { get; set; }
        public UpdateSourceMode UpdateSourceMode { get; set; }

        /// <summary>
        /// This stub rebuilds no rows, while Syncfusion's grid regenerates them from
        /// SelectedObject.
        /// </summary>
        public void RefreshPropertygrid() { }
    }

    /// <summary>The grid's own editors for common types.</summary>
    public abstract class SimpleEditor : ITypeEditor
    {
        private Control _control;
        protected abstract Control CreateControl();
        protected abstract DependencyProperty ValueProperty { get; }

        public void Attach(PropertyViewItem property, PropertyItem info) =>
            BindingOperations.SetBinding(_control, ValueProperty, new Binding(nameof(PropertyItem.Value)) { Source = info, Mode = info.CanWrite ? BindingMode.TwoWay : BindingMode.OneWay });

        public object Create(PropertyInfo propertyInfo) => _control = CreateControl();

        public void Detach(PropertyViewItem property)
        {
            if (_control != null) BindingOperations.ClearBinding(_control, ValueProperty);
        }
    }

    public class BrushSelectorEditor : SimpleEditor
    {
        protected override Control CreateControl() => new ContentControl();
        protected override DependencyProperty ValueProperty => ContentControl.ContentProperty;
    }

    public class BooleanComboEditor : SimpleEditor
    {
        protected override Control CreateControl() => new ComboBox { ItemsSource = new object[] { null, true, false } };
        protected override DependencyProperty ValueProperty => System.Windows.Controls.Primitives.Selector.SelectedItemProperty;
    }

    public class DoubleTextBoxEditor : SimpleEditor
    {
        /// <summary>
        /// The Value here is never rounded to NumberDecimalDigits and is not kept in step with
        /// Text, unlike Syncfusion's DoubleTextBox.
        /// </summary>
        protected override Control CreateControl() => new Syncfusion.Windows.Shared.DoubleTextBox();
        protected override DependencyProperty ValueProperty => Syncfusion.Windows.Shared.DoubleTextBox.ValueProperty;
    }

    public class IntegerTextBoxEditor : SimpleEditor
    {
        /// <summary>
        /// This stub edits through a plain TextBox bound to Text, where Syncfusion uses an
        /// IntegerTextBox holding an integer value.
        /// </summary>
        protected override Control CreateControl() => new TextBox();
        protected override DependencyProperty ValueProperty => TextBox.TextProperty;
    }

    public class DateTimeEditor : SimpleEditor
    {
        protected override Control CreateControl() => new DatePicker();
        protected override DependencyProperty ValueProperty => DatePicker.SelectedDateProperty;
    }

    public class FontComboEditor : SimpleEditor
    {
        protected override Control CreateControl() => new ComboBox();
        protected override DependencyProperty ValueProperty => System.Windows.Controls.Primitives.Selector.SelectedItemProperty;
    }

    public class ITypeItemsSourceControl : SimpleEditor
    {
        protected override Control CreateControl() => new TextBox();
        protected override DependencyProperty ValueProperty => TextBox.TextProperty;
    }
}
