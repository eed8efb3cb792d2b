/*
 * Splits delimited text into rows of fields; the Try variant reports success as a bool and returns
 * the rows through an out parameter.
 */
using System.Collections.Generic;

namespace DALSARIO.EW3D.Data.Import.SurveyPoint
{
    public interface IDelimitedTextParser
    {
        char Delimiter { get; }

        IEnumerable<IEnumerable<string>> ParseInput(string input);

        bool TryParseInput(string input, out IEnumerable<IEnumerable<string>> parsedData);
    }
}
