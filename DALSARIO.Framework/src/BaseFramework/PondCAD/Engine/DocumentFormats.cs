/*
 * Two enums list output formats for documents and graphics. Each member carries a Description
 * attribute whose text can be read through System.ComponentModel.
 */
using System.ComponentModel;

namespace DALSARIO.BaseFramework.PondCAD.Engine
{
    public enum DocumentFormats
    {
        /// <summary>
        /// All seven members share the description text doc, so the description alone does not tell
        /// them apart.
        /// </summary>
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

    public enum GraphFormats
    {
        [Description("Bmp")]
        Bmp,
        [Description("Gif")]
        Gif,
        [Description("Jpeg")]
        Jpeg,
        [Description("Png")]
        Png,
        [Description("Tiff")]
        Tiff,
        [Description("PDF")]
        PDF,
        [Description("xls")]
        xls,
        [Description("xlsx")]
        xlsx
    }
}
