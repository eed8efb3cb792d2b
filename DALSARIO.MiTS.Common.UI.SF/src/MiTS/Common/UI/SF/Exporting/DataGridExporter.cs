/*
 * Turns an SfDataGrid into a single-sheet Xlsx workbook through Syncfusion's ExportToExcel. Export
 * builds the options and handles grids that have no view or no rows. It then trims extra sheets,
 * names the sheet, freezes panes and autofits. During export the two handlers style cells: header
 * cells get a fixed background, and record cells get alignment and row colours from the data
 * context and the converter. Export calls _dataContextFunc, and so does each record cell.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using DALSARIO.MiTS.Common.VM.Tabs.ExcelReports;
using DALSARIO.MiTS.Common.VM.Tabs.Print;
using Syncfusion.Data;
using Syncfusion.UI.Xaml.Grid.Converter;
using Syncfusion.XlsIO;

namespace DALSARIO.MiTS.Common.UI.SF.Exporting;

public class DataGridExporter
{
	private readonly Syncfusion.UI.Xaml.Grid.SfDataGrid _grid;
	/// <summary>
	/// Called again for every exported record cell, so the data context is always the current one
	/// rather than one captured at construction.
	/// </summary>
	private readonly Func<object> _dataContextFunc;
	private readonly IValueConverter _rowColorConverter;
	private readonly string _header;

	public DataGridExporter(Syncfusion.UI.Xaml.Grid.SfDataGrid grid, Func<object> dataContextFunc, IValueConverter rowColorConverter, string header)
	{
		_grid = grid;
		_dataContextFunc = dataContextFunc;
		_rowColorConverter = rowColorConverter;
		_header = header;
	}

	public IWorkbook Export()
	{
		var options = new ExcelExportingOptions();
		options.ExportingEventHandler = OnExporting;
		options.CellsExportingEventHandler = OnCellExporting;
		options.ExcelVersion = ExcelVersion.Xlsx;

		var dataContext = _dataContextFunc();
		// Group columns of a grouped report are left out of the export.
		if (dataContext is IGroupedDataReport)
			options.ExcludeColumns = ((IGroupedDataReport) dataContext).GroupColumns.ToList();

		var view = _grid.View;
		// Without a view (for example, a grid not yet templated), a view is built directly from
		// ItemsSource.
		if (view == null)
		{
			view = new CollectionViewAdv(_grid.ItemsSource as System.Collections.IEnumerable);
			_grid.ApplyTemplate();
		}

		// A null or empty ItemsSource gives a fresh blank workbook instead of calling
		// ExportToExcel. The leading sheets are removed until one remains, and it is renamed to
		// the header when one is set.
		if (_grid.ItemsSource == null || !((System.Collections.IEnumerable) _grid.ItemsSource).Cast<object>().Any())
		{
			var noDataWorkbook = new ExcelEngine().Excel.Workbooks.Add();
			while (noDataWorkbook.Worksheets.Count > 1)
				noDataWorkbook.Worksheets.Remove(0);
			if (_header != null)
				noDataWorkbook.Worksheets[0].Name = _header;
			return noDataWorkbook;
		}

		var workbook = _grid.ExportToExcel(view, options).Excel.Workbooks[0];
		// Only the first worksheet is kept: index 1 is removed repeatedly until one sheet remains.
		while (workbook.Worksheets.Count > 1)
			workbook.Worksheets.Remove(1);

		var worksheet = workbook.ActiveSheet;
		if (_header != null)
			worksheet.Name = _header;

		if (_grid.FrozenColumnCount > 0)
		{
			// Maps the frozen count to a column letter counted from 'A'. For example,
			// FrozenColumnCount 2 gives 65+2-1 = 66, which is 'B', so panes are frozen at cell B2.
			var colPos = (char) (65 + _grid.FrozenColumnCount - 1);
			worksheet.Range[String.Concat(colPos, "2")].FreezePanes();
		}
		else
		{
			// With no frozen columns, only the first row is frozen.
			worksheet.Rows[0].FreezePanes();
		}

		// AutofitRow and AutofitColumn take 1-based indexes, hence row + 1 and col + 1.
		for (var row = 0; row < worksheet.Rows.Length; row++)
			worksheet.AutofitRow(row + 1);

		for (var col = 0; col < worksheet.Columns.Length; col++)
			worksheet.AutofitColumn(col + 1);

		return workbook;
	}

	private void OnCellExporting(object sender, GridCellExcelExportingEventArgs e)
	{
		// Only record cells are styled. Header cells are handled in OnExporting.
		if (e.CellType == ExportCellType.RecordCell)
		{
			var dataContext = _dataContextFunc();
			var style = e.Range.Cells[0].CellStyle;
			// The alignment is read by reflection, so any data context with a CellTxtAlignment
			// property of type HorizontalAlignment takes part, and any other is skipped.
			var alignmentProp = dataContext.GetType().GetProperty("CellTxtAlignment");
			if (alignmentProp != null)
			{
				var horzAlignment = (HorizontalAlignment) alignmentProp.GetValue(dataContext, null);
				style.HorizontalAlignment = Convert(horzAlignment);
			}

			var nodeEntry = e.NodeEntry;
			if (nodeEntry != null)
			{
				var resolved = _rowColorConverter?.Convert(nodeEntry, typeof(System.Windows.Media.Brush), null, System.Globalization.CultureInfo.CurrentCulture);
				// Only a SolidColorBrush result colours the cell. UnsetValue, null (also when no
				// converter is set) and other brush types leave it unchanged. Coloured cells also
				// get thin borders in a fixed light blue-grey.
				if (resolved != DependencyProperty.UnsetValue && resolved is SolidColorBrush brush)
				{
					var color = brush.Color;
					style.Color = System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
					style.Borders[ExcelBordersIndex.EdgeBottom].LineStyle = ExcelLineStyle.Thin;
					style.Borders[ExcelBordersIndex.EdgeLeft].LineStyle = ExcelLineStyle.Thin;
					style.Borders[ExcelBordersIndex.EdgeRight].LineStyle = ExcelLineStyle.Thin;
					style.Borders[ExcelBordersIndex.EdgeTop].LineStyle = ExcelLineStyle.Thin;
					style.Borders.ColorRGB = System.Drawing.Color.FromArgb(208, 215, 229);
				}
			}

			// NaN doubles are written as "-" instead of a number.
			if (e.CellValue is double && double.IsNaN((double) e.CellValue))
				e.Range.Cells[0].Value = "-";
		}
	}

	private static ExcelHAlign Convert(HorizontalAlignment horzAlignment)
	{
		switch (horzAlignment)
		{
			case HorizontalAlignment.Center: return ExcelHAlign.HAlignCenter;
			case HorizontalAlignment.Left: return ExcelHAlign.HAlignLeft;
			case HorizontalAlignment.Right: return ExcelHAlign.HAlignRight;
			// Stretch and any other value map to distributed alignment.
			case HorizontalAlignment.Stretch: default: return ExcelHAlign.HAlignDistributed;
		}
	}

	private HorizontalAlignment GetCellAlignmentValue()
	{
		var style = (Style) _grid.CellStyle.Resources[typeof(TextBlock)];
		var alignmentProperty = style.Setters
			.Where(setterBase =>
			{
				if (!(setterBase is Setter setter)) return false;
				return setter.Property.PropertyType == typeof(HorizontalAlignment);
			}).Select(setterBase => ((Setter) setterBase).Property).Single();
		return (HorizontalAlignment) _grid.GetValue(alignmentProperty);
	}

	private void OnExporting(object sender, GridExcelExportingEventArgs e)
	{
		// Header cells get a fixed light blue background, and Handled is set so this style is
		// applied.
		if (e.CellType == ExportCellType.HeaderCell)
		{
			e.CellStyle.BackGroundBrush =
				new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 211, 220, 233));
			e.Handled = true;
		}
	}
}
