/*
 * Renders Syncfusion grid cells by binding the TextBlock's text directly to the column's mapped
 * property, through a converter that formats numbers with a chosen count of decimal places and
 * shows "-" for NaN. The binding is replaced both when a display element is first initialized and
 * each time it is rebound.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Syncfusion.UI.Xaml.Grid;
using Syncfusion.UI.Xaml.Grid.Cells;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs
{
    public class PotentiallyNumericRenderer : GridCellNumericRenderer
    {
        public override void OnInitializeDisplayElement(DataColumnBase dataColumn, TextBlock uiElement, object dataContext)
        {
            base.OnInitializeDisplayElement(dataColumn, uiElement, dataContext);

            SetDisplayBinding(uiElement, dataColumn.GridColumn, dataContext);
        }

        public override void OnUpdateDisplayBinding(DataColumnBase dataColumn, TextBlock uiElement, object dataContext)
        {
            base.OnUpdateDisplayBinding(dataColumn, uiElement, dataContext);

            SetDisplayBinding(uiElement, dataColumn.GridColumn, dataContext);
        }
        
        private static void SetDisplayBinding(TextBlock element, GridColumn column, object dataContext)
        {
            // Format choice: "n0" when the column is a numeric column set to zero decimal digits.
            // Otherwise, a public static GetDecimalDigits on the row's runtime type is asked for
            // the count; if that method is absent, "n3" is kept. For example, a return of 2 gives
            // "n2", and 1234.567 then displays as 1,234.57 under an English culture.
            string format = "n3";

            if(column is GridNumericColumn gridNumericColumn && gridNumericColumn.NumberDecimalDigits == 0)
            {
                format = "n0";
            }
            else
            {
                var method = dataContext.GetType().GetMethod("GetDecimalDigits", BindingFlags.Static | BindingFlags.Public);

                if (method != null)
                {
                    var dps = method.Invoke(null, new Object[] { column.MappingName });
                    // A null return from GetDecimalDigits gives the plain "n" format.
                    format = $"n{dps}";
                }
            }

            var binding = new Binding()
            {
                Path = new PropertyPath(column.MappingName),
                Mode = BindingMode.OneWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                Converter = new PotentiallyNumericConverter(format)
            };

            element.SetBinding(TextBlock.TextProperty, binding);
        }

        private class PotentiallyNumericConverter : IValueConverter
        {
            private readonly string _format;

            public PotentiallyNumericConverter(string format)
            {
                _format = format;
            }

            public object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
            {
                if (value == null) return null;

                double aValue = System.Convert.ToDouble(value);

                if (Double.IsNaN(aValue))
                    return "-";

                return aValue.ToString(_format);
            }

            /// <summary>
            /// The binding is OneWay, so this direction is not used by SetDisplayBinding.
            /// </summary>
            public object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
            {
                throw new NotImplementedException();
            }
        }
    }
}
