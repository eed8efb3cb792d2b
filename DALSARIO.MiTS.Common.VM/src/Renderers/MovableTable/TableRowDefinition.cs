/*
 * Key-value table row with separate styles for the key and the value, plus a visibility flag.
 */
using System.Collections.Generic;
using DALSARIO.MiTS.Common.Data.Layers;

namespace DALSARIO.MiTS.Common.VM.Renderers.MovableTable
{
    public class TableRowDefinition : ITableRowDefinition
    {
        public string Key { get; }
        public string Value { get; }
        public Layer KeyStyle { get; }
        public Layer ValueStyle { get; }

        public bool IsVisible { get; }

        public IEnumerable<string> RowValues
        {
            // Each read builds a new two-cell list, key first and then value.
            get { return new List<string>() { Key, Value }; }
        }

        public Layer TextStyle
        {
            // Only the key style is reported as the row's text style; ValueStyle can be read only
            // through this class directly.
            get { return KeyStyle;}
        }

        public TableRowDefinition(string key, Layer keyStyle, string value, Layer valueStyle, bool isVisible = true)
        {
            Key = key;
            KeyStyle = keyStyle;
            Value = value;
            ValueStyle = valueStyle;
            IsVisible = isVisible;
        }
    }
}
