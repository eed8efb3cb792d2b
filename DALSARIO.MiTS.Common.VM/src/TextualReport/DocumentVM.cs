/*
 * Holds the parts of a textual report: sections, body and footer styles, header and optional
 * source stream, plus helpers for subclasses.
 */
using System.Collections.Generic;
using System.IO;
using DALSARIO.MiTS.Common.Data.Parameters;

namespace DALSARIO.MiTS.Common.VM.TextualReport
{
    public class DocumentVM 
    {
        /// <summary>
        /// The header is generated here from empty fields, so setting header names later needs
        /// another Header.Generate call.
        /// </summary>
        public DocumentVM()
        {
            Sections = new List<ISection>();
            Header = new HeaderVM();
            Header.Generate();
            FilePath = string.Empty;
            IsLoadFromSource = false;
        }

        public bool IsLoadFromSource { get; set; }
        public Stream Source { get; set; }
        public IList<ISection> Sections { get; set; }
        public TextStyle Style { get; set; }
        public TextStyle FooterStyle { get; set; }
        public bool TitleBlockAllPages { get; set; }
        public string FilePath { get; set; }
        public HeaderVM Header { get; set; }
        protected virtual string DecimalDigits { get => "0.00"; }

        /// <summary>
        /// Returns nTimes line feeds, e.g. 3 gives three; zero or negative gives an empty string.
        /// </summary>
        protected static string RepeatSlashn(int nTimes)
        {
            string str = string.Empty;
            for (int i = 0; i < nTimes; i++)
                str += "\n";
        return str;
        }

        /// <summary>
        /// Splits each row into the three lists by position, so index i of Reference, Calculation
        /// and Output comes from the same row; an empty list gives three empty lists.
        /// </summary>
        protected static LocalSection GenerateLocalSection(List<SingleRow> outputs)
        {
            LocalSection localSection = new LocalSection
            {
                Reference = [],
                Calculation = [],
                Output = []
            };

            foreach (SingleRow output in outputs)
            {
                localSection.Reference.Add(output.Reference);
                localSection.Calculation.Add(output.Calculation);
                localSection.Output.Add(output.Output);
            }

            return localSection;
        }
    }
}
