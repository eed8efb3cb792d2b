/*
 * Report text styles, numbered explicitly from Header (0) to Footer (8). Each Description is the
 * member name with spaces added, for example "Heading 1" for Heading1.
 */
using System.ComponentModel;

namespace DALSARIO.Parameters.PondCAD
{
    public enum ReportTextStyleEnum
    {
        [Description("Header")]Header=0, [Description("Heading 1")]Heading1=1, [Description("Heading 2")]Heading2=2, [Description("Heading 3")]Heading3=3, [Description("Info")]Info=4, [Description("Para Text")]ParaText=5, [Description("Table Header")]TableHeader=6, [Description("Table Text")]TableText=7, [Description("Footer")]Footer=8
    }
}
