/*
 * Describes a report table: its size, alignment, border, text wrapping, merge lists and the cells
 * it contains.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace DALSARIO.MiTS.Common.VM.TextualReport
{
    public class Table : Content
    {
        /// <summary>
        /// A new table has a border, wraps text and has no merges; RowCount and ColumnCount start
        /// at 0.
        /// </summary>
        public Table()
        {
            HorizontalMerges = new List<System.Tuple<int, int, int>>();
            VerticalMerges =new List<System.Tuple<int, int, int>>();
            HasBorder = true;
            WrapText = true;
        }

        public int RowCount { get; set; }
        public int ColumnCount { get; set; }
        /// <summary>
        /// Each read builds a new list of ColumnCount entries, all the same default ColumnWidth
        /// object.
        /// </summary>
        public IList<ColumnWidth> Widths => Enumerable.Repeat(new ColumnWidth(), ColumnCount).ToList();
        
        public  VerticalAlignment VerticalAlignment { get; set; }
        public HorizontalAlignment HorizontalAlignment { get; set; }
        
        public bool HasBorder{ get; set; }
        public IEnumerable<System.Tuple<int, int, int>> HorizontalMerges { get; set; }
        public IEnumerable<System.Tuple<int, int, int>> VerticalMerges { get; set; }
        
        public IEnumerable<Cell> Contents { get; set; }
        
        public bool WrapText { get; set; }
    }

    public class ColumnWidth
    {
        public double Value { get; set; }
        public bool IsAbsolute { get; set; }
        public bool IsPercent { get; set; }
        public ColumnWidth()
        {
        }
    }
}
