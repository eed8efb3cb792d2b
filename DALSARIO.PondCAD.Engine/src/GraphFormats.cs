/*
 * Graph output formats, covering image types, PDF and spreadsheet files; each Description repeats
 * the member name.
 */
using System.ComponentModel;

namespace DALSARIO.PondCAD.Engine
{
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
