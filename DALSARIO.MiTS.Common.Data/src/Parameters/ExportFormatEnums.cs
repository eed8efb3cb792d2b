using System.ComponentModel;

namespace DALSARIO.MiTS.Common.Data.Parameters;

/// <summary>
/// File formats for exported drawings.
/// </summary>
public enum DrawingFormats
{
    VDCL,
    DXF,
    DXF12,
    DXF2000,
    DXF2004,
    DXF2010,
    DXF2013,
    DWG,
    DWG12,
    DWG2000,
    DWG2004,
    DWG2007,
    DWG2010,
    DWG2013,
    DWG2018,
    DGN8,
    HPGL,
    SketchUp,
    PDF,
    SVG,
    EMF,
    EPS,
    STL,
    BMP,
    GIF,
    JPEG,
    PNG,
    TIFF,
}

/// <summary>
/// File formats for exported reports.
/// </summary>
public enum DocumentFormats
{
    Docx,
    Doc,
    Dot,
    StrictDocx,
    Word2007,
    Word2010,
    Word2013,
    Dotx,
    Word2007Dotx,
    Word2010Dotx,
    Word2013Dotx,
    Docm,
    Word2007Docm,
    Word2010Docm,
    Word2013Docm,
    Dotm,
    Word2007Dotm,
    Word2010Dotm,
    Word2013Dotm,
    WordML,
    Rtf,
    Txt,
    Markdown,
    Xml,
    Html,
    Odt,
    Pdf,
}

/// <summary>
/// File formats for exported spreadsheets; the description is the text shown for each.
/// </summary>
public enum ExcelFormats
{
    [Description("Excel Workbook")]
    Xlsx,

    [Description("Excel 97-2003 Workbook")]
    Xls,
}

/// <summary>
/// Image formats for exported charts.
/// </summary>
public enum ChartFormats
{
    Png,
}

/// <summary>
/// Image formats for exported 3D views.
/// </summary>
public enum EyeshotImageFormats
{
    Png,
}
