/*
 * Adapts a TextStylesVM to the spread input grid. Each row is one TextStyleVM, and nine columns
 * follow the TextColumns values. It supplies headers, widths, cell types and an indexer that reads
 * and writes style properties. The rows come from a new ObservableCollection built from vm.Styles,
 * with its own action monitor. So adding or removing rows here does not change vm.Styles, while
 * edits through the indexer change the style objects themselves. Sorting is not supported: the
 * comparable value provider is null.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Windows;
using DALSARIO.Library.ActionsManager;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.UI.SF.Tabs.SpreadInput;
using DALSARIO.MiTS.Common.UI.SF.Tabs.SpreadInput.CellTypeDefinitions;
using DALSARIO.MiTS.Common.VM.Actions;
using DALSARIO.MiTS.Common.VM.Parameters;
using DALSARIO.MiTS.Common.VM.Various;
using DALSARIO.Parameters;
using Syncfusion.Windows.Controls.Grid;

namespace DALSARIO.MiTS.Common.UI.SF.Parameters;

public class TextStylesController : InputControllerBase<TextStyleVM>
{
    public TextStylesController(TextStylesVM vm)
        : base(new Params(ObservableCollectionWrapper.Wrap(new ObservableCollection<TextStyleVM>(vm.Styles)), new ActionMonitor(new ActionManager()), null))
    {
    }

    public override IEnumerable<CellSpan> CellSpans => Enumerable.Empty<CellSpan>();

    public override int Columns => 9;

    public override int HeaderRows => 1;

    public override double GetColumnWidth(int col)
    {
        // Column -1 gets zero width.
        if (col == -1) return 0;
        // Font is widest at 140, Name and Justify get 110, and every other column gets 60.
        if (col == (int)TextColumns.Font) return 140;
        if (col == (int)TextColumns.Name || col == (int)TextColumns.Justify) return 110;
        return 60;
    }

    /// <summary>
    /// The row argument is ignored, since there is a single header row. A column outside
    /// TextColumns throws.
    /// </summary>
    public override string GetHeader(int row, int col)
    {
        switch (col)
        {
            case (int)TextColumns.Name: return "Name";
            case (int)TextColumns.Font: return "Font";
            case (int)TextColumns.Size: return "Size";
            case (int)TextColumns.Color: return "Color";
            case (int)TextColumns.Bold: return "Bold";
            case (int)TextColumns.Italic: return "Italic";
            case (int)TextColumns.Underline: return "Underline";
            case (int)TextColumns.Caps: return "Caps";
            case (int)TextColumns.Justify: return "Justify";
        }
        throw new ArgumentOutOfRangeException();
    }

    /// <summary>
    /// Editing goes through the indexer, not through property names, so this always throws.
    /// </summary>
    public override string GetPropertyName(int col)
    {
        throw new NotSupportedException();
    }

    public override bool IsReadOnly(int row, int col)
    {
        // Only Name is read-only. Every other column can be edited.
        return col == (int)TextColumns.Name;
    }

    public override object this[int row, int col]
    {
        get
        {
            var item = this[row];
            switch (col)
            {
                case (int)TextColumns.Name: return item.Name;
                case (int)TextColumns.Font: return item.Font;
                case (int)TextColumns.Size: return item.Size;
                case (int)TextColumns.Color: return item.Color;
                case (int)TextColumns.Bold: return item.Bold;
                case (int)TextColumns.Italic: return item.Italic;
                case (int)TextColumns.Underline: return item.Underline;
                case (int)TextColumns.Caps: return item.Caps;
                case (int)TextColumns.Justify: return item.Justify;
            }
            throw new ArgumentOutOfRangeException();
        }
        set
        {
            // The values are converted to the property types: Size to float, the flags to bool,
            // Justify by a direct cast. Name and Color have no case here, so writing either one
            // throws ArgumentOutOfRangeException.
            var item = this[row];
            switch (col)
            {
                case (int)TextColumns.Font: item.Font = value.ToString(); break;
                case (int)TextColumns.Size: item.Size = Convert.ToSingle(value); break;
                case (int)TextColumns.Bold: item.Bold = Convert.ToBoolean(value); break;
                case (int)TextColumns.Italic: item.Italic = Convert.ToBoolean(value); break;
                case (int)TextColumns.Underline: item.Underline = Convert.ToBoolean(value); break;
                case (int)TextColumns.Caps: item.Caps = Convert.ToBoolean(value); break;
                case (int)TextColumns.Justify: item.Justify = (TextJustifyEnum)value; break;
                default: throw new ArgumentOutOfRangeException();
            }
        }
    }

    protected override IComparableValueProvider<TextStyleVM> GetComparableValueProvider(int col)
    {
        return null;
    }

    public override ICellTypeDefinition GetCellType(int row, int col)
    {
        // The Font combo lists the names of the font families from System.Drawing, and the
        // exclusive style limits input to those entries.
        if (col == (int)TextColumns.Font)
            return new ComboBoxCellType(FontFamily.Families.Select(fm => fm.Name).ToArray(), GridDropDownStyle.Exclusive, null);
        // Color is shown through the data template registered for ColorVM instead of a plain cell.
        if (col == (int)TextColumns.Color)
            return new TemplateCellType(new DataTemplateKey(typeof(ColorVM)));
        return base.GetCellType(row, col);
    }
}
