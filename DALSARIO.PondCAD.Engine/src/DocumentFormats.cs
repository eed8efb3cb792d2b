/*
 * Document output formats. Every member, including Rtf, Html and Pdf, carries the same Description
 * text "doc", so that text cannot tell them apart.
 */
using System.ComponentModel;

namespace DALSARIO.PondCAD.Engine
{
    public enum DocumentFormats
    {
        [Description("doc")]
        Doc,
        [Description("doc")]
        Word2007,
        [Description("doc")]
        Word2010,
        [Description("doc")]
        Word2013,
        [Description("doc")]
        Rtf,
        [Description("doc")]
        Html,
        [Description("doc")]
        Pdf
    }
}
