/*
 * Extends a Syncfusion PropertyGrid so that each generated property row gets an editor picked from
 * a list of custom editors, matched by closeness of type inheritance. The constructor wires the
 * event handlers and seeds that list with default editors and enum editors built from converters
 * found in resources. Editors assigned later through CustomEditors are appended to the same list,
 * and the grid then refreshes. The grid also refreshes whenever the selected object reports a
 * change to a property marked with RefreshProperties All or Repaint. ConverterProxy forwards value
 * conversion to whatever converter its Data property holds.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using DALSARIO.MiTS.Common.UI.SF.Tabs.PropertyEditors;
using DALSARIO.MiTS.Common.VM.PropertyGrid;
using DALSARIO.MiTS.Common.VM.Tabs.PropertyEditors;
using DALSARIO.Utilities.Reflection;
using Syncfusion.Windows.PropertyGrid;
using Syncfusion.Windows.Shared;
using Enum = System.Enum;

namespace DALSARIO.MiTS.Common.UI.SF.WpfUtilities
{
	public class PropertyGridEx : PropertyGrid
	{
		public CustomEditorCollection CustomEditors
		{
			get => (CustomEditorCollection) GetValue(CustomEditorsProperty);
			set => SetValue(CustomEditorsProperty, value);
		}
		/// <summary>
		/// New entries are appended to the built-in CustomEditorCollection, never replacing it, so
		/// the constructor defaults and any earlier assignment stay in the list. A null value adds
		/// nothing but still refreshes the grid.
		/// </summary>
		private static void OnCustomEditorsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (d is PropertyGridEx grid)
			{
				foreach (var customEditor in e.NewValue as CustomEditorCollection ?? new CustomEditorCollection())
				{
					grid.CustomEditorCollection.Add(customEditor);
				}
				grid.RefreshPropertygrid();
			}
		}

		public PropertyGridEx()
		{
			Loaded+=PropertyGridEx_Loaded;
			AutoGeneratingPropertyGridItem += OnAutoGeneratingPropertyGrid;
			SelectedObjectChanged += OnSelectedObjectChanged;
			DisableAnimationOnObjectSelection = true;
			SortDirection = null;

			// These defaults compete with later entries in GetNearestCustomEditorType, where the
			// entry closest in inheritance to the property type wins.
			CustomEditorCollection.Add(new CustomEditor{HasPropertyType = true, PropertyType = typeof(ModalEdited), EditorType = typeof(ModalEditor)});
			CustomEditorCollection.Add(new CustomEditor{HasPropertyType = true, PropertyType = typeof(string), EditorType = typeof(TextBoxEditorEx)});

			// The control has no parent yet, so this lookup can only reach its own and
			// application-level resources. If nothing is found, enums fall back to a plain
			// EnumEditor in GetCustomEditor.
			if (TryFindResource("EnumConverters") is CompositeEnumConverters converters)
			{
				// The composite converter is asked to turn each known type into an
				// IValueConverter. GetCustomEditor later passes that converter to the EnumEditor
				// constructor through Activator.
				foreach(var knownType in converters.KnownTypes)
					CustomEditorCollection.Add(new CustomEditor{HasPropertyType = true, PropertyType = knownType, EditorType = typeof(EnumEditor), ConstructorParameters = new object[]{(IValueConverter)converters.Convert(knownType, typeof(IValueConverter), null, System.Globalization.CultureInfo.CurrentCulture)}});
			}

			EnableToolTip = true;
			MouseEnter+=PropertyGridEx_MouseEnter;

			// Edited values are written back to the selected object only when the editor loses
			// focus.
			this.UpdateSourceMode = UpdateSourceMode.LostFocus;
		}

		/// <summary>
		/// Unsubscribing the old object stops its later changes from refreshing the grid once it is
		/// no longer selected.
		/// </summary>
		private void OnSelectedObjectChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if(e.OldValue is INotifyPropertyChanged oldObject)
			{
				oldObject.PropertyChanged -= OnSelectedObjectPropertyChanged;
			}
			if(e.NewValue is INotifyPropertyChanged newObject)
			{
				newObject.PropertyChanged += OnSelectedObjectPropertyChanged;
			}
		}

		/// <summary>
		/// A null or empty PropertyName is ignored, as is a name with no matching public property.
		/// Only a RefreshProperties value of All or Repaint forces a full refresh.
		/// </summary>
		private void OnSelectedObjectPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (string.IsNullOrEmpty(e.PropertyName)) return;
			var propInfo = sender.GetType().GetProperty(e.PropertyName);
			if (propInfo is null) return;

			var attrs = propInfo.GetCustomAttributes<RefreshPropertiesAttribute>().ToArray();
			if (attrs.Any())
			{
				if (attrs.Any(attr => attr.RefreshProperties == RefreshProperties.All || attr.RefreshProperties==RefreshProperties.Repaint))
				{
					RefreshPropertygrid();
				}
			}
		}

		/// <summary>
		/// When EditorType is set, every call builds a new editor with ConstructorParameters.
		/// Otherwise the single Editor instance stored on the entry is returned. An enum with no
		/// matching entry gets a default EnumEditor.
		/// </summary>
		private ITypeEditor GetCustomEditor(Type targetType)
		{
			if (CustomEditorCollection is null) return null;

			var customEditor = GetNearestCustomEditorType(targetType, CustomEditorCollection);
			if (customEditor is null) return targetType.IsEnum ? new EnumEditor() : null;
			return customEditor.EditorType != null ? (ITypeEditor)Activator.CreateInstance(customEditor.EditorType, customEditor.ConstructorParameters?.ToArray()) : customEditor.Editor;
		}

		private void OnAutoGeneratingPropertyGrid(object sender, AutoGeneratingPropertyGridItemEventArgs e)
		{
			// Only PropertyItem sources are handled; any other source leaves the generated item
			// untouched.
			if (!(e.OriginalSource is PropertyItem item)) return;

			item.Editor = GetCustomEditor(item.PropertyType);

			// More than one CategoryExAttribute makes SingleOrDefault throw. For example, an order
			// of 5 with OrderIndex 2 becomes 205, so a higher index moves the item further down.
			if (item.PropertyDescriptor.Attributes.OfType<CategoryExAttribute>().SingleOrDefault() is {} categoryexAttribute)
			{
				e.Order+=categoryexAttribute.OrderIndex*100;
			}
		}

		private void PropertyGridEx_MouseEnter(object sender, MouseEventArgs e)
		{
			// Undoes the Loaded handler: the MaskedTextBox found below the grid becomes focusable
			// again once the mouse enters.
			var target = VisualUtils.FindDescendant(sender as PropertyGrid, typeof(MaskedTextBox));
			if(target is MaskedTextBox maskedBox && !maskedBox.Focusable)
			{
				maskedBox.Focusable = true;
			}
		}
		private void PropertyGridEx_Loaded(object sender, RoutedEventArgs e)
		{
			// Makes the MaskedTextBox found by VisualUtils.FindDescendant non-focusable when the
			// grid loads. Mouse entry restores focusability.
			var target = VisualUtils.FindDescendant(sender as PropertyGrid, typeof(MaskedTextBox));
			if(target is MaskedTextBox maskedBox)
			{
				maskedBox.Focusable = false;
			}
		}
		/// <summary>
		/// Base handling is not called, so double-clicking only toggles the selected editor, and
		/// only when it reports CanToggle.
		/// </summary>
		protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
		{
			if (SelectedPropertyItem?.Editor is IToggleEditor toggleEditor && toggleEditor.CanToggle) toggleEditor.Toggle();
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			// Runs after base key handling, so Escape clears the selected row.
			if (e.Key == Key.Escape)
			{
				SelectedPropertyItem=null;
			}
		}

		/// <summary>
		/// Candidates scoring below zero are dropped, and the lowest remaining score wins. OrderBy
		/// is stable, so ties keep collection order. For example, if a string editor scores 0 and
		/// an object editor scores 2 for the target, the string editor is returned.
		/// </summary>
		private static CustomEditor GetNearestCustomEditorType(Type targetType, IEnumerable<CustomEditor> candidateTypes)
		{
			if (!candidateTypes.Any()) return null;

			var typesWithLevel = from cType in candidateTypes
								 let cLevel = GetClassDescription.GetLevelOfInheritance(cType.PropertyType, targetType)
								 let level = cLevel.Item2
								 orderby level
								 select new {editor = cType, level};

			var relevantTypesWithLevel = typesWithLevel.Where(cLevel => cLevel.level >= 0).ToList();
			return !relevantTypesWithLevel.Any() ? null : relevantTypesWithLevel.First().editor;
		}

		#region REFLECTION (?)
		/// <summary>
		/// Custom editors take precedence. After that, fixed type checks run in order. Nullable and
		/// plain double or int share an editor, and any unmatched type gets TextBoxEditorEx unless
		/// the property is named ItemsSource.
		/// </summary>
		public ITypeEditor GetEditor(PropertyInfo propertyItem)
		{
			var customEditor = GetCustomEditor(propertyItem.PropertyType);
			if (customEditor != null) return customEditor;

			if (propertyItem.PropertyType == typeof(Brush))
			{
				return new BrushSelectorEditor();
			}
			if (propertyItem.PropertyType.IsEnum)
			{
				return new EnumEditor();
			}

			if (propertyItem.PropertyType == typeof(bool))
			{
				return new CheckBoxEditorEx();
			}

			if (propertyItem.PropertyType == typeof(bool?))
			{
				return new BooleanComboEditor();
			}

			if (propertyItem.PropertyType == typeof(double))
			{
				return new DoubleTextBoxEditor();
			}

			if (propertyItem.PropertyType == typeof(double?))
			{
				return new DoubleTextBoxEditor();
			}

			if (propertyItem.PropertyType == typeof(int))
			{
				return new IntegerTextBoxEditor();
			}

			if (propertyItem.PropertyType == typeof(int?))
			{
				return new IntegerTextBoxEditor();
			}

			if (propertyItem.PropertyType == typeof(DateTime))
			{
				return new DateTimeEditor();
			}

			if (propertyItem.PropertyType == typeof(System.Windows.Controls.ItemCollection))
			{
				return new TextBoxEditorEx();
			}

			if (propertyItem.PropertyType == typeof(ImageSource))
			{
				return new TextBoxEditorEx();
			}

			if (propertyItem.PropertyType == typeof(string))
			{
				return new TextBoxEditorEx();
			}

			if (propertyItem.PropertyType == typeof(FontFamily) ||
				propertyItem.PropertyType == typeof(FontWeight) ||
				propertyItem.PropertyType == typeof(FontStyle) ||
				propertyItem.PropertyType == typeof(FontStretch))
			{
				return new FontComboEditor();
			}

			return propertyItem.Name.Equals("ItemsSource") ? new ITypeItemsSourceControl() : new TextBoxEditorEx();
		}
		#endregion
		/// <summary>
		/// Every assignment runs OnCustomEditorsChanged, which appends to the editor list rather
		/// than replacing it.
		/// </summary>
		public static readonly DependencyProperty CustomEditorsProperty = DependencyProperty.Register("CustomEditors",
			typeof(CustomEditorCollection), typeof(PropertyGridEx), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, OnCustomEditorsChanged));

		public static readonly DependencyProperty CanUpdateProperty = DependencyProperty.Register("CanUpdate", typeof(bool), typeof(PropertyGridEx));

		public bool CanUpdate
		{
			get => (bool)GetValue(CanUpdateProperty);
			set => SetValue(CanUpdateProperty, value);
		}
	}

	/// <summary>
	/// Because it is a DependencyObject, Data can be set by binding. Both directions return null
	/// while Data is null.
	/// </summary>
	public class ConverterProxy : DependencyObject, IValueConverter
	{
		public static readonly DependencyProperty DataProperty = DependencyProperty.Register("Data", typeof(IValueConverter), typeof(ConverterProxy), new UIPropertyMetadata(null));

		public IValueConverter Data
		{
			get => (IValueConverter)GetValue(DataProperty);
			set => SetValue(DataProperty, value);
		}

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			var converter = Data;
			return converter?.Convert(value, targetType, parameter, culture);
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			var converter = Data;
			return converter?.ConvertBack(value, targetType, parameter, culture);
		}
	}
}
