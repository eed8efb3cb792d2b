/*
 * Edits a GenericProperty cell in a Syncfusion property grid by wrapping its value in a typed
 * Wrapper<T>, which is built through reflection. That wrapper's Value property goes to whatever
 * editor the PropertyGridEx picks for its type. Create must run first, since it builds the
 * ControlsContainer that Attach, Toggle and CanToggle use. Data flows from the grid's PropertyItem
 * into the wrapper's Wrapped property, which is unpacked into Value, IsReadOnly and IsBrowsable.
 * The inner editor reaches Value through a second PropertyItem bound to it, and edits travel back
 * the same way. When the property has no value, a "<<Varies>>" text box stands in until it gets
 * focus.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using DALSARIO.MiTS.Common.UI.SF.WpfUtilities;
using DALSARIO.MiTS.Common.VM.PropertyGrid;
using Syncfusion.Windows.PropertyGrid;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs.PropertyEditors;

/// <summary>
/// Editor for the generic property view model. Depending on the backing value of the property in the model, the editor may be a textbox, a number textbox, a checkbox etc...
/// </summary>
public class GenericPropertyEditor : ITypeEditor, IToggleEditor
{
    /// <summary>
    /// Holds the state of one editor cell: the outer ContentControl returned to the grid, the
    /// placeholder text box, the inner editor and its control, and the bindings that connect them.
    /// </summary>
    private class ControlsContainer
    {
        public ControlsContainer()
        {
            // Starts out showing a borderless placeholder text box; Attach later swaps in the
            // inner editor's control, either at once or on first focus.
            Content = new ContentControl();
            _textBox = new TextBox { BorderThickness = new Thickness(0) };
            Content.Content = _textBox;
        }

        public ContentControl Content { get; }
        /// <summary>
        /// The editor the grid chose for the wrapped value's type; it stays null when Attach finds
        /// no value.
        /// </summary>
        public ITypeEditor Editor { get; private set; }
        private KeyEventHandler PreviewKeyDownHandler { get; set; }


        private readonly TextBox _textBox;
        private UIElement _control;
        /// <summary>
        /// The GenericProperty taken from the grid item on Attach; its HasValue decides whether the
        /// real control is shown at once.
        /// </summary>
        private GenericProperty _maybe;
        /// <summary>
        /// Second PropertyItem that the inner editor edits, bound two-way to the wrapper's Value
        /// rather than to the grid's own item.
        /// </summary>
        private PropertyItem _internalItem;
        private object _wrapper;

        public void Attach(PropertyViewItem propertyView, PropertyItem info)
        {
            // With no value to cast, the cell stays a disabled placeholder and no wrapper or inner
            // editor is made, so Editor stays null, Toggle does nothing and CanToggle is false.
            if (info.Value == null)
            {
                _textBox.IsEnabled = false;
                return;
            }

            _maybe = (GenericProperty) info.Value;

            _textBox.Text = "<<Varies>>";
            _textBox.IsEnabled = info.CanWrite && !_maybe.IsReadOnly;
            // Only a writable, non-read-only property gets the focus hook, so a read-only property
            // without a value never shows its real control.
            if (info.CanWrite && !_maybe.IsReadOnly)
                _textBox.GotFocus += OnTbFocus;

            // Closes Wrapper<> over the runtime value type: a property holding a double yields
            // Wrapper<double>, whose Value is typed double and lets the grid choose an editor for
            // that type.
            var t = typeof(Wrapper<>).MakeGenericType(_maybe.ValueType);

            // The Wrapper(PropertyItem) constructor binds the wrapper to the grid item's Value.
            _wrapper = t.GetConstructor(new[] { typeof(PropertyItem) }).Invoke(new object[] { info });

            var valueProperty = t.GetProperty("Value");
            Editor = ((PropertyGridEx) info.PropertyGrid).GetEditor(valueProperty);

            _control = (UIElement) Editor.Create(valueProperty);

            // Value is seeded from the GenericProperty before the binding below ties it to the
            // wrapper's Value.
            _internalItem = new PropertyItem { Value = _maybe.Value, PropertyInformation = valueProperty };

            var valueBinding = new Binding
            {
                Source = _wrapper,
                Path = new PropertyPath("Value"),
                Mode = BindingMode.TwoWay
            };

            BindingOperations.SetBinding(_internalItem, PropertyItem.ValueProperty, valueBinding);
            // The grid is copied so the key handler below can read its UpdateSourceMode.
            _internalItem.PropertyGrid = info.PropertyGrid;

            Editor.Attach(propertyView, _internalItem);

            var readonlyBinding = new Binding
            {
                Source = _wrapper,
                Path = new PropertyPath("IsReadOnly"),
                Mode = BindingMode.TwoWay,
                Converter = new InverseBooleanConverter()
            };

            // The inner control is enabled exactly when the wrapper is not read-only.
            BindingOperations.SetBinding(_control, UIElement.IsEnabledProperty, readonlyBinding);


            var browsableBinding = new Binding
            {
                Source = _wrapper,
                Path = new PropertyPath("IsBrowsable"),
                Mode = BindingMode.TwoWay,
                Converter = new BooleanToVisibilityConverter()
            };

            // Visibility goes on the outer ContentControl, so a non-browsable property, mapped to
            // false, collapses the placeholder and the control alike.
            BindingOperations.SetBinding(Content, UIElement.VisibilityProperty, browsableBinding);

          

            PreviewKeyDownHandler += (sender, e) =>
            {

                // In LostFocus mode, Return pushes the pending value from the inner item into the
                // wrapper at once instead of waiting for focus to leave.
                if (_internalItem.PropertyGrid.UpdateSourceMode == UpdateSourceMode.LostFocus &&
                    e.Key == Key.Return)
                {
                    var bindingExpression =
                        BindingOperations.GetBindingExpression(_internalItem, PropertyItem.ValueProperty);
                    bindingExpression?.UpdateSource();
                }
                else if (e.Key == Key.Escape && info != null)
                {
                    // Escape drops the edit: clearing and re-setting the binding makes the inner
                    // item re-read the wrapper's current Value, discarding anything not yet pushed
                    // back.
                    BindingOperations.ClearBinding(_internalItem, PropertyItem.ValueProperty);
                    BindingOperations.SetBinding(_internalItem, PropertyItem.ValueProperty, valueBinding);
                }

                if (e.Key == Key.Escape || e.Key == Key.Return)
                {
                    // The row's Editor property is read by reflection, including non-public
                    // members; if it is absent the result is null and focus is left alone.
                    var editor = typeof(PropertyViewItem).GetProperty("Editor", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)?.GetValue(propertyView) as UIElement;
                    // Moving focus from the editor to the row makes Return and Escape also end
                    // editing in that cell.
                    if (editor != null && editor.IsKeyboardFocusWithin && editor.IsFocused && !propertyView.IsFocused)
                    {
                        propertyView.Focus();
                    }
                }
            };

            Content.PreviewKeyDown += PreviewKeyDownHandler;

            // A property with a value shows its real editor straight away; otherwise the
            // placeholder stays until it is focused.
            if (_maybe.HasValue) Content.Content = _control;
        }

        /// <summary>
        /// Swaps in the real control on first focus and moves focus into it; a ComboBox also opens
        /// its list so one click is enough to pick.
        /// </summary>
        private void OnTbFocus(object sender, EventArgs e)
        {
            Content.Content = _control;
            _control.Focus();

            if (_control is ComboBox cb)
            {
                cb.IsDropDownOpen = true;
            }
        }

        /// <summary>
        /// Removes the bindings and the key handler set in Attach, then detaches the inner editor;
        /// each step is guarded because Attach may have returned early.
        /// </summary>
        public void Detach(PropertyViewItem property)
        {
            if (_internalItem != null)
            {
                BindingOperations.ClearAllBindings(_internalItem);
            }

            if (_control != null)
            {
                BindingOperations.ClearAllBindings(_control);
            }

            if (Content != null)
            {
                Content.PreviewKeyDown -= PreviewKeyDownHandler;
                BindingOperations.ClearAllBindings(Content);
            }

            if (Editor != null && property != null)
            {
                Editor.Detach(property);
            }
        }

        /// <summary>
        /// Typed bridge between the grid item's untyped GenericProperty and a strongly typed Value
        /// that the inner editor can bind to.
        /// </summary>
        private class Wrapper<T> : DependencyObject, System.ComponentModel.INotifyPropertyChanged
        {
            /// <summary>
            /// Registered with the closed Wrapper&lt;T&gt; as owner, so each value type gets its
            /// own set of properties and the names do not clash between types.
            /// </summary>
            public static readonly DependencyProperty WrappedProperty =
                DependencyProperty.RegisterAttached("Wrapped", typeof(GenericProperty),
                    typeof(Wrapper<T>),
                    new FrameworkPropertyMetadata(null,
                        FrameworkPropertyMetadataOptions.None,
                        OnWrappedChanged));

            public static readonly DependencyProperty ValueProperty =
                DependencyProperty.RegisterAttached("Value", typeof(T),
                    typeof(Wrapper<T>),
                    new FrameworkPropertyMetadata(default(T),
                        FrameworkPropertyMetadataOptions.None,
                        OnValueChanged));

            /// <summary>
            /// IsReadOnly defaults to false and IsBrowsable to true until a GenericProperty
            /// arrives.
            /// </summary>
            public static readonly DependencyProperty IsReadOnlyProperty =
                DependencyProperty.RegisterAttached("IsReadOnly", typeof(bool),
                    typeof(Wrapper<T>),
                    new FrameworkPropertyMetadata(false));

            public static readonly DependencyProperty IsBrowsableProperty =
                DependencyProperty.RegisterAttached("IsBrowsable", typeof(bool),
                    typeof(Wrapper<T>),
                    new FrameworkPropertyMetadata(true));

            /// <summary>
            /// When a new GenericProperty arrives, copies its flags and, only if it holds one, its
            /// value; a null new value changes nothing.
            /// </summary>
            private static void OnWrappedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
            {
                if (d is Wrapper<T> wrapper && e.NewValue != null)
                {
                    var maybe = (GenericProperty) e.NewValue;

                    // The cast throws if the stored value is not of the type the wrapper was built
                    // for.
                    if (maybe.HasValue) wrapper.Value = (T) maybe.Value;
                    wrapper.IsReadOnly = maybe.IsReadOnly;
                    wrapper.IsBrowsable = maybe.IsBrowsable;
                }
            }

            /// <summary>
            /// Any change of Value, from the inner editor or from OnWrappedChanged, rebuilds
            /// Wrapped with GenericProperty.Create(value, false, true), which the two-way binding
            /// then writes to the grid item.
            /// </summary>
            private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
            {
                if (d is Wrapper<T> wrapper)
                    wrapper.Wrapped = GenericProperty.Create(wrapper.Value, false, true);
            }

            public GenericProperty Wrapped
            {
                get => (GenericProperty) GetValue(WrappedProperty);
                set => SetValue(WrappedProperty, value);
            }

            public T Value
            {
                get => (T) GetValue(ValueProperty);
                set => SetValue(ValueProperty, value);
            }

            public bool IsReadOnly
            {
                get => (bool) GetValue(IsReadOnlyProperty);
                set => SetValue(IsReadOnlyProperty, value);
            }

            public bool IsBrowsable
            {
                get => (bool) GetValue(IsBrowsableProperty);
                set => SetValue(IsBrowsableProperty, value);
            }

            public Wrapper(PropertyItem item)
            {
                // Set directly first so that Value and the flags are filled at once; the binding
                // below then replaces this local value and keeps Wrapped tied to the item.
                Wrapped = (GenericProperty) item.Value;

                // The PropertyChanged trigger sends each rebuilt Wrapped to the item immediately.
                var valueBinding = new Binding
                {
                    Path = new PropertyPath("Value"),
                    Mode = BindingMode.TwoWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                    Source = item,
                    ValidatesOnExceptions = true,
                    ValidatesOnDataErrors = true
                };

                BindingOperations.SetBinding(this, WrappedProperty, valueBinding);
            }

            public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        }
    }

    /// <summary>
    /// Set only by Create; Attach, Toggle and CanToggle dereference it, so Create must run before
    /// them.
    /// </summary>
    private ControlsContainer _container;

    public void Attach(PropertyViewItem property, PropertyItem info)
    {
        _container.Attach(property, info);
    }

    public object Create(PropertyInfo propertyInfo)
    {
        _container = new ControlsContainer();
        return _container.Content;
    }

    public void Detach(PropertyViewItem property)
    {
        // Detach without a prior Create, or without a row, does nothing.
        if (_container == null || property == null) return;
        _container.Detach(property);
    }

    /// <summary>
    /// Toggling is handed to the inner editor when it supports it; without one, Toggle does nothing
    /// and CanToggle is false.
    /// </summary>
    public void Toggle()
    {
        (_container.Editor as IToggleEditor)?.Toggle();
    }

    public bool CanToggle => (_container.Editor as IToggleEditor)?.CanToggle ?? false;
}
