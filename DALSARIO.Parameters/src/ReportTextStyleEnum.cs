/*
 * Lists the text styles a report uses, from header through headings and body to table text and
 * footer. Description holds each label, for example "Heading 1".
 */
using System.ComponentModel;

namespace DALSARIO.Parameters
{
    public enum ReportTextStyleEnum
    {
        [Description("Header")]
        Header,
        [Description("Heading 1")]
        Heading1,
        [Description("Heading 2")]
        Heading2,
        [Description("Heading 3")]
        Heading3,
        [Description("Info")]
        Info,
        [Description("Para Text")]
        ParaText,
        [Description("Table Header")]
        TableHeader,
        [Description("Table Text")]
        TableText,
        [Description("Footer")]
        Footer
    }
}
