/*
 * Builds the Syncfusion grid's columns at runtime whenever the grid's items source changes, using
 * the public instance properties of the type declared by the DataContext's "CurrentItem" property.
 * OnItemSourceChanged reads each property's Browsable, ToolTip, Description and PropertyOrder
 * attributes. It asks GenerateGridColumn for a column kind, chosen from a drop-down attribute or
 * else from the property type. The results are gathered as GridColumnInfo records, sorted by
 * Order, and only then configured and added to the grid.
 */
using DALSARIO.MiTS.Common.VM.WpfUtilities.Attributes;
using DALSARIO.Utilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Syncfusion.UI.Xaml.Grid;

namespace DALSARIO.Civil3DIntegrator.Controls
{
    /// <summary>
    /// Interaction logic for SfDataGridControl.xaml
    /// </summary>
    public partial class SfDataGridControl : UserControl
    {
        public SfDataGridControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns with the grid untouched when there is no DataContext or it has no CurrentItem
        /// property. Column kinds come from the declared property type, not from the runtime items.
        /// </summary>
        private void OnItemSourceChanged(object sender, GridItemsSourceChangedEventArgs e)
        {
            if (DataContext == null)
                return;

            var currentItemProperty = DataContext.GetType().GetProperty("CurrentItem");
            if (currentItemProperty == null)
                return;

            // Clearing first keeps repeated source changes from stacking duplicate columns.
            // Columns are added only after the loop, so an exception thrown there leaves the grid
            // empty.
            SfDataGrid.Columns.Clear();

            var itemProperties = currentItemProperty.PropertyType.GetProperties(BindingFlags.Public | BindingFlags.Instance);
            List<GridColumnInfo> columnInfos = new List<GridColumnInfo>();
            foreach (var itemSubProperty in itemProperties)
            {
                // A property with no BrowsableAttribute is shown; only an explicit
                // Browsable(false) hides it.
                var browsable = itemSubProperty.GetCustomAttribute<BrowsableAttribute>()?.Browsable ?? true;
                if (!browsable)
                    continue;
                var grid = GenerateGridColumn(itemSubProperty);

                var toolTip = itemSubProperty.GetCustomAttribute<ToolTipAttribute>()?.ToolTip;
                if (toolTip != null)
                {
                    grid.ShowHeaderToolTip = true;
                    grid.HeaderToolTipTemplate = MiTS.Common.UI.SF.WpfUtilities.DataTemplateCreator.TextUITemplate(typeof(TextBlock), toolTip);
                }
                // The header text falls back to the property name when no DescriptionAttribute is
                // present.
                var description = itemSubProperty.GetCustomAttribute<System.ComponentModel.DescriptionAttribute>()?.Description ?? itemSubProperty.Name;
                // Unordered properties get 10000, so they come after ordered ones. For example,
                // orders 1, none and 2 yield 1, 2, 10000.
                var order = itemSubProperty.GetCustomAttribute<PropertyOrderAttribute>()?.Order ?? 10_000;
                columnInfos.Add(new GridColumnInfo()
                {
                    Name = itemSubProperty.Name,
                    Column = grid,
                    Description = description,
                    Order = order,
                    ReadOnly = !itemSubProperty.CanWrite
                });
            }
            // List.Sort is not stable, so properties sharing an Order, such as several defaulted
            // to 10000, may not keep their declaration order.
            columnInfos.Sort(new AttributeComparer());
            foreach (var columnInfo in columnInfos)
            {
                var grid = columnInfo.Column;
                // The MappingName binds the column to the row item's property of the same name.
                grid.MappingName = columnInfo.Name;
                grid.HeaderText = columnInfo.Description;
                grid.IsReadOnly = columnInfo.ReadOnly;
                grid.AllowEditing = !columnInfo.ReadOnly;
                SfDataGrid.Columns.Add(grid);
            }
        }

        /// <summary>
        /// Checks in a fixed order: the DropDownComboBox attribute first, then bool, ButtonCommand,
        /// string, int or double, ColorVM, and enum. Any other type throws.
        /// </summary>
        private GridColumn GenerateGridColumn(PropertyInfo itemSubProperty)
        {
            var dropDownAttribute = itemSubProperty.GetCustomAttribute<DropDownComboBoxAttribute>();
            if (dropDownAttribute is not null)
            {
                GridComboBoxColumn template = new GridComboBoxColumn
                {
                    UseBindingValue = true,
                    IsEditable = dropDownAttribute.AllowEditing,
                    ItemsSourceSelector = new MiTS.Common.UI.SF.Controls.DataGrid.ItemSourceSelector(dropDownAttribute.ItemSourceKey),
                };
                // The paths are set only when the attribute supplies non-empty values; otherwise
                // the combo box keeps its own defaults.
                if (!string.IsNullOrEmpty(dropDownAttribute.SelectedValuePath))
                    template.SelectedValuePath = dropDownAttribute.SelectedValuePath;
                if (!string.IsNullOrEmpty(dropDownAttribute.DisplayMemberPath))
                    template.DisplayMemberPath = dropDownAttribute.DisplayMemberPath;

                return template;
            }

            Type type = itemSubProperty.PropertyType;
            // Matches only exact bool; bool? is not assignable to bool and falls through to the
            // exception.
            if (typeof(bool).IsAssignableFrom(type))
            {
                return new GridCheckBoxColumn();
            }
            if (typeof(MiTS.Common.VM.Controls.DataGrid.ButtonCommand).IsAssignableFrom(type))
            {
                // Each cell shows a button captioned with the property name, bound to that
                // property's command on the row item. Its parameter comes from the DataContext of
                // the element named SfDataGrid.
                DataTemplate cellButtonTemplate =
                    (DataTemplate)XamlReader.Load(new MemoryStream(Encoding.UTF8.GetBytes(
                        $@"<DataTemplate xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation""
                                                                         xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml"">
                  <Button Content=""{itemSubProperty.Name}""  Width=""30"" Height=""30""
                       Command=""{{Binding {itemSubProperty.Name}}}""  CommandParameter=""{{Binding DataContext, ElementName=SfDataGrid}}""/>
                    </DataTemplate>")));
                return new GridTemplateColumn { CellTemplate = cellButtonTemplate };
            }

            if (typeof(string).IsAssignableFrom(type))
            {
                return new GridTextColumn();
            }
            // Only int and double are matched; other numeric types such as long, float or decimal
            // reach the exception.
            if (typeof(int).IsAssignableFrom(type) || typeof(double).IsAssignableFrom(type))
            {
                return new GridNumericColumn();
            }
            if (typeof(MiTS.Common.VM.Various.ColorVM).IsAssignableFrom(type))
            {
                return new GridTemplateColumn
                {
                    CellTemplate = MiTS.Common.UI.SF.WpfUtilities.DataTemplateCreator.CreateColorVMTemplate(itemSubProperty.Name)
                };
            }

            if (type.IsEnum)
            {
                // The drop-down lists every value of the enum.
                GridComboBoxColumn template = new GridComboBoxColumn()
                {
                    ItemsSource = Enum.GetValues(type)
                };
                // Each item is rendered through a DefaultEnumConverter declared inside the
                // template's resources. The assembly name in the clr-namespace mapping must match
                // the assembly that holds the converter.
                var converterNamespace = typeof(MiTS.Common.UI.SF.Converters.DefaultEnumConverter).Namespace;
                string dataTemplateRaw =
                    $@"<DataTemplate xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation""
                            xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml""
                            xmlns:converters=""clr-namespace:{converterNamespace};assembly=DALSARIO.MiTS.Common.UI.SF"" > 
                         <DataTemplate.Resources>
                            <converters:DefaultEnumConverter x:Key=""EnumDescriptionConverter"" />
                         </DataTemplate.Resources>
                         <TextBlock Text=""{{Binding Converter={{StaticResource EnumDescriptionConverter}}}}"" />
                      </DataTemplate>";
                template.ItemTemplate = MiTS.Common.UI.SF.WpfUtilities.DataTemplateCreator.CreateDataTemplate(dataTemplateRaw);
                return template;
            }

            // Raised inside OnItemSourceChanged's loop, so one unsupported property stops the
            // whole column rebuild.
            throw new ArgumentException($"{type} not yet supported");
        }

        /// <summary>
        /// Holds a column and its settings between collection and sorting.
        /// </summary>
        private struct GridColumnInfo
        {
            public string Name;
            public GridColumn Column;
            public string Description;
            public int Order;
            public bool ReadOnly;
        }

        /// <summary>
        /// Compares Order alone; names and descriptions play no part.
        /// </summary>
        private class AttributeComparer : IComparer<GridColumnInfo>
        {
            public int Compare(GridColumnInfo x, GridColumnInfo y)
            {
                return x.Order.CompareTo(y.Order);
            }
        }
    }
}
