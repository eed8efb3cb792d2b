/*
 * A plain text run with an optional style, built from a string or a number.
 */
using DALSARIO.MiTS.Common.Data.Parameters;

namespace DALSARIO.MiTS.Common.VM.TextualReport
{
    public class Text : TextString
    {
        public Text():this(string.Empty)
        {
        }

        /// <summary>
        /// The N format adds group separators for the current culture, e.g. 1234.5 with 2 gives
        /// "1,234.50" under en-US.
        /// </summary>
        public Text(double doubleVal, int nDecimal) : this(doubleVal.ToString($"N{nDecimal}"))
        {
        }
        public Text(double doubleVal) : this(doubleVal.ToString())
        {
        }
        
        public Text(float floatVal) : this(floatVal.ToString())
        {
        }

        public Text(int integerVal) : this(integerVal.ToString())
        {
        }

        public Text(string text)
        {
            TextString = text;
        }
        

        public string TextString { get; set; }
        public TextStyle Style { get; set; }
    }
}
