/*
 * Turns exportable wrapper objects that come through a WPF binding into the matching batch
 * exporter. The branch is picked by the value's runtime type, in a fixed order, and the first
 * match wins. Drawing and spreadsheet exports need helper converters, which are held as dependency
 * properties so they can be supplied in XAML. The 3D, data grid and chart exporters get this
 * object's Dispatcher instead. Values with no matching branch, and spreadsheet cases the helper
 * converter cannot handle, come back unchanged. Conversion runs one way only.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using DALSARIO.MiTS.Common.UI.SF.SpreadSheet;
using DALSARIO.MiTS.Common.UI.SF.Tabs;
using DALSARIO.MiTS.Common.UI.SF.WpfUtilities;
using DALSARIO.MiTS.Common.VM;
using DALSARIO.MiTS.Common.VM.Exporting;
using SimpleDrawingExportable = DALSARIO.MiTS.Common.VM.Exporting.SimpleDrawingExportable;
using SpreadSheetExportable = DALSARIO.MiTS.Common.VM.Exporting.SpreadSheetExportable;
using WordReportExportable = DALSARIO.MiTS.Common.VM.Exporting.WordReportExportable;


namespace DALSARIO.MiTS.Common.UI.SF.Exporting
{
    public class ExportableConverter: DependencyObject, IValueConverter
    {


        /// <summary>
        /// Registered as a dependency property with no default value, so the renderer converter can
        /// be set or bound from markup.
        /// </summary>
        public static readonly DependencyProperty RendererConverterProperty =
            DependencyProperty.Register("RendererConverter", typeof(IValueConverter), typeof(ExportableConverter));

        public IValueConverter RendererConverter
        {
            get { return (IValueConverter)GetValue(RendererConverterProperty); }
            set { SetValue(RendererConverterProperty, value); }
        }

        public static readonly DependencyProperty SpreadSheetConverterProperty =
            DependencyProperty.Register("SpreadSheetConverter", typeof(IValueConverter), typeof(ExportableConverter));

        public IValueConverter SpreadSheetConverter
        {
            get { return (IValueConverter)GetValue(SpreadSheetConverterProperty); }
            set { SetValue(SpreadSheetConverterProperty, value); }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is SimpleDrawingExportable simpleDrawingExportable)
            {
                // Read through the Dispatcher because a DependencyObject's values may only be read
                // on the thread that owns it, and Convert may be called from another thread.
                var renderer = Dispatcher.Get(() => RendererConverter);

                return new SimpleDrawingBatchExporter(simpleDrawingExportable.ViewModel, renderer);
            }            
            else if (value is SpreadSheetExportable spreadSheetExportable)
            {
                var converter = Dispatcher.Get(() => SpreadSheetConverter);

                var viewModel = spreadSheetExportable.ViewModel;

                // With no spreadsheet converter set, converted stays null, and the method falls
                // through to return the wrapper itself.
                var converted = converter?.Convert(viewModel, typeof(ISpreadSheetReportWriter), null, culture);

                // A converter that hands back the view model unchanged is treated the same as no
                // result. Any other non-null result must implement ISpreadSheetReportWriter, or
                // the cast throws.
                if (converted != null && converted != viewModel)
                {
                    return new SpreadSheetBatchExporter((ISpreadSheetReportWriter)converted, viewModel);
                }
            }
            else if (value is WordReportExportable wordReportExportable)
            {
                var container = new TextualReportContainer(wordReportExportable.ViewModel.Document);

                // GetFile and GetPDFStream are passed as delegates bound to this container. Logger
                // settings are copied only when the view model implements ILoggerElement;
                // otherwise they stay null.
                return new WordReportExporter(container.GetFile, container.GetPDFStream)
                {
                    LoggerProps = (wordReportExportable.ViewModel as ILoggerElement)?.LoggerProps
                };
            }
            else if (value is IThreeDExportable threeDExportable)
            {
                // Tested after the three concrete wrapper types, so an object that matches an
                // earlier branch never reaches this one.
                return new ThreeDBatchExporter(threeDExportable, Dispatcher);
            }
            else if (value is DataGridExportable dataGridExportable)
            {
                return new DataGridBatchExporter(dataGridExportable, Dispatcher);
            }
            else if (value is GraphTabExportable graphTabExportable)
            {
                return new SfChartBatchExporter(graphTabExportable, Dispatcher);
            }

            return value;
        }
        
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only the forward direction is supported, so bindings that use this converter must be
            // one-way.
            throw new NotSupportedException();
        }
    }
}
