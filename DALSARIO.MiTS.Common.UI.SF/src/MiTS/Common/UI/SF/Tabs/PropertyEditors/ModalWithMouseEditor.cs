/*
 * Supplies editing pieces for the Syncfusion PropertyGrid: a numeric modal editor with a set
 * number of decimals, one-way converters that turn point lists and single points into text, and a
 * plain text-box editor. TypeEditorHelper holds the shared binding logic.
 * CreateBindingPropertyInfo binds an editor control to the PropertyItem's Value, Attach installs
 * that binding together with a key handler, and Detach removes both. An ITypeEditorEx must create
 * its control before Attach, because the binding and the key hook target UIElement.
 */
using DALSARIO.MiTS.Common.VM.Tabs;
using DALSARIO.MiTS.Common.VM.Tabs.PropertyEditors;
using Syncfusion.Windows.PropertyGrid;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs.PropertyEditors
{
	/// <summary>
	/// Numeric editor built on a Syncfusion DoubleTextBox; it commits on lost focus, binds two-way
	/// and targets the box's ValueProperty.
	/// </summary>
	public class ModalWithDoubleTextBoxEditor : ModalWithContentEditor<Syncfusion.Windows.Shared.DoubleTextBox>
	{
		public ModalWithDoubleTextBoxEditor()
		{
		}

		public ModalWithDoubleTextBoxEditor(IValueConverter editorConverter, IValueConverter stringConverter, int decimalDigit)
			: base(editorConverter, stringConverter)
		{
			// Set after the base constructor runs; TextBoxCreator reads this value only when it is
			// called, so a box that already exists keeps its earlier digit count.
			this.DecimalDigits = decimalDigit;
		}

		public int DecimalDigits
		{
			get
			{
				return (int)GetValue(DecimalDigitsProperty);
			}
			set
			{
				SetValue(DecimalDigitsProperty, value);
			}
		}

		protected override UpdateSourceTrigger UpdateSourceTrigger
		{
			get
			{
				return UpdateSourceTrigger.LostFocus;
			}
		}

		protected override BindingMode BindingMode
		{
			get
			{
				return BindingMode.TwoWay;
			}
		}

		public override DependencyProperty ValueProperty
		{
			get
			{
				return Syncfusion.Windows.Shared.DoubleTextBox.ValueProperty;
			}
		}

		protected override Syncfusion.Windows.Shared.DoubleTextBox TextBoxCreator()
		{
			return new Syncfusion.Windows.Shared.DoubleTextBox() { IsReadOnly = false, BorderThickness = new Thickness(0), NumberDecimalDigits = DecimalDigits };
		}

		/// <summary>
		/// Registered without metadata, so the parameterless constructor leaves the digit count at
		/// 0.
		/// </summary>
		public static readonly new DependencyProperty DecimalDigitsProperty = DependencyProperty.Register("DecimalDigits", typeof(int), typeof(ModalWithDoubleTextBoxEditor));
	}

	public class PointDListStringConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (!(value is PointDList)) return value;

			var pointd = (PointDList)value;
			if (pointd.Points == null) return value;
			// Each 2D point becomes a Point3D built with 0 as the extra argument, so
			// PointDStringConverter prints it in its three-coordinate form.
			var point = pointd.Points.Select(pt => new Geometry.Point3D(pt, 0));
			var inner = new PointDStringConverter();

			// The entries are joined with single spaces; a null Points list returns the original
			// object instead.
			return string.Join(" ", point.Select(pt => inner.Convert(pt, typeof(string), null, culture)));
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}

	public class Point3DListStringConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (!(value is Point3DList)) return value;

			var point3D = (Point3DList)value;
			if (point3D.Points == null) return value;
			var point = point3D.Points.Select(pt => pt);
			var inner = new PointDStringConverter();

			return string.Join(" ", point.Select(pt => inner.Convert(pt, typeof(string), null, culture)));
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}

	public class PointDStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (!(value is Geometry.PointD) && !(value is Geometry.Point3D)) return value;

            // Point3D is checked first: (1.5, 2, 0) gives "(1.500, 2.000, 0.000)" and a PointD
            // (1.5, 2) gives "(1.500, 2.000)"; N3 follows the current culture, not the culture
            // argument.
            if (value is Geometry.Point3D)
            {
                var point3D = (Geometry.Point3D)value;
                return string.Format("({0:N3}, {1:N3}, {2:N3})", point3D.X, point3D.Y, point3D.Z);
            }
            else
            {
                var pointD = (Geometry.PointD)value;
                return string.Format("({0:N3}, {1:N3})", pointD.X, pointD.Y);
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

	public class TextBoxEditorEx : ITypeEditorEx
	{
		private System.Windows.Controls.TextBox _textBox;

		public void Attach(PropertyViewItem property, PropertyItem info)
		{
			TypeEditorHelper.Attach(this, property, info, UpdateSourceTrigger.Default);
		}

		public object Create(System.Reflection.PropertyInfo propertyInfo)
		{
			// Create must run before Attach, since the binding and the key handler are placed on
			// this stored box.
			_textBox = new TextBox { BorderThickness = new Thickness(0) };
			return _textBox;
		}

		public void Detach(PropertyViewItem property)
		{
			TypeEditorHelper.Detach(this);
		}

		public Control UIElement => _textBox;

		public DependencyProperty ValueProperty => System.Windows.Controls.TextBox.TextProperty;

		/// <summary>
		/// Filled in by TypeEditorHelper.Attach and read by Detach so that it can unhook the same
		/// delegate.
		/// </summary>
		public KeyEventHandler PreviewKeyDownHandler { get; set; }
	}

	public static class TypeEditorHelper
	{
		public static void Detach(ITypeEditorEx typeEditor)
		{
			if (typeEditor.UIElement == null) return;
			BindingOperations.ClearBinding(typeEditor.UIElement, typeEditor.ValueProperty);
			typeEditor.UIElement.PreviewKeyDown -= typeEditor.PreviewKeyDownHandler;
		}

		public static void Attach(ITypeEditorEx typeEditor, PropertyViewItem property, PropertyItem info, Binding binding)
		{
			BindingOperations.SetBinding(typeEditor.UIElement, typeEditor.ValueProperty, binding);
			// The handler is stored on the editor before it is hooked, so Detach can later remove
			// this exact delegate.
			typeEditor.PreviewKeyDownHandler = (o, e) =>
			{
				if (e.Key == Key.Return)
				{
					var exp = BindingOperations.GetBindingExpression(typeEditor.UIElement, typeEditor.ValueProperty);
					if (exp != null)
					{
						// Return pushes the typed text to the source at once, which matters when
						// the trigger would otherwise wait for lost focus.
						exp.UpdateSource();
					}
				}
				else if (e.Key == Key.Escape)
				{
					// Rebinding makes the control reload the source value and discard the unsaved
					// edit.
					BindingOperations.ClearBinding(typeEditor.UIElement, typeEditor.ValueProperty);
					BindingOperations.SetBinding(typeEditor.UIElement, typeEditor.ValueProperty, binding);
				}

				// The grid's Editor property is read by reflection, whether public or not; if it
				// is missing or is not a UIElement, focus stays where it is. Otherwise focus moves
				// from the focused editor to the PropertyViewItem.
				if (e.Key == Key.Escape || e.Key == Key.Return)
				{
					//Un peu d'autohack

					if (typeof(PropertyViewItem).GetProperty("Editor", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)?.GetValue(property) is UIElement editor)
					{
						if (editor.IsKeyboardFocusWithin && editor.IsFocused && !property.IsFocused)
						{
							//Ça permet de faire un return pour perdre le focus, et un enter du pron (autre part) pour le reprendre
							property.Focus();
						}
					}
				}
			};

			typeEditor.UIElement.PreviewKeyDown += typeEditor.PreviewKeyDownHandler;
		}

		/// <summary>
		/// Builds the binding from the item's settings and hands it to the overload above.
		/// </summary>
		public static void Attach(ITypeEditorEx typeEditor, PropertyViewItem property, PropertyItem info, UpdateSourceTrigger updateSourceTrigger = UpdateSourceTrigger.Default, IValueConverter converter = null)
		{
			var binding = typeEditor.CreateBindingPropertyInfo(info, typeEditor.UIElement, updateSourceTrigger, converter);
			Attach(typeEditor, property, info, binding);
		}

		/// <summary>
		/// Creates a binding on the PropertyItem with the editor value property
		/// </summary>
		/// <param name="editor">Type editor</param>
		/// <param name="info">PropertyItem</param>
		/// <param name="control">Type editor Ui control element</param>
		/// <param name="updateSourceTrigger">Update source trigger by default if the item has parameters defined for PropertyGrid.UpdateSourceMode</param>
		/// <param name="converter">Converter - if null use the <see cref="Converters.InvariantConverter"/></param>
		/// <returns></returns>
		public static Binding CreateBindingPropertyInfo(this ITypeEditor editor, PropertyItem info, Control control, UpdateSourceTrigger updateSourceTrigger, IValueConverter converter)
		{
			// Reads the PropertyItem's Value, two-way when the item is writable and one-way
			// otherwise, using InvariantConverter.Default when no converter is given.
			var binding = new Binding("Value")
			{
				Mode = (info.CanWrite) ? BindingMode.TwoWay : BindingMode.OneWay,
				Converter = converter ?? Converters.InvariantConverter.Default,
				UpdateSourceTrigger = updateSourceTrigger
			};

			if (control != null)
			{
				// A read-only item's control is disabled and cannot be reached by tab or click; a
				// writable one is only re-enabled.
				if (!info.CanWrite)
				{
					control.IsTabStop = false;
					control.IsHitTestVisible = false;
					control.IsEnabled = false;
				}
				else
				{
					control.IsEnabled = true;
				}
			}

			binding.Source = info;
			binding.ValidatesOnDataErrors = true;
			binding.ValidatesOnDataErrors = true;


			// The grid's own UpdateSourceMode overrides the trigger argument when it is LostFocus
			// or PropertyChanged; any other mode keeps the argument.
			if (info.PropertyGrid != null)
			{
				switch (info.PropertyGrid.UpdateSourceMode)
				{
					case UpdateSourceMode.LostFocus:
						binding.UpdateSourceTrigger = UpdateSourceTrigger.LostFocus;
						break;
					case UpdateSourceMode.PropertyChanged:
						binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
						break;
					default:
						break;
				}
			}
			return binding;
		}
	}
}
