/*
 * Key/value row of text, each half carrying its own ColorTextLayer style. All four values are set
 * only in the constructor and can only be read afterwards.
 */
using DALSARIO.Parameters;

namespace DALSARIO.OutputBase.Detailing
{
    public class TableRowDefinition
    {
        public string Key { get; private set; }
        public string Value { get; private set; }
        public ColorTextLayer KeyStyle { get; private set; }
        public ColorTextLayer ValueStyle { get; private set; }
        public TableRowDefinition(string key, ColorTextLayer keyStyle, string value, ColorTextLayer valueStyle)
        {
            Key = key;
            KeyStyle = keyStyle;
            Value = value;
            ValueStyle = valueStyle;
        }
    }
}
