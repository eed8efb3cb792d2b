/*
 * Table row given as a list of cell strings, with one layer used as the text style for the whole
 * row.
 */
using System.Collections.Generic;
using DALSARIO.MiTS.Common.Data.Layers;

namespace DALSARIO.MiTS.Common.VM.Renderers.MovableTable
{
    public class StandardTableRowDefinition : ITableRowDefinition
    {
        public IEnumerable<string> RowValues { get; private set; }
        public Layer TextStyle { get; private set; }

        public StandardTableRowDefinition(IEnumerable<string> rowValues, Layer rowStyle)
        {
            RowValues = rowValues;
            TextStyle = rowStyle;
        }
    }
}
