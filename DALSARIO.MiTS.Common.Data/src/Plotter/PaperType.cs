namespace DALSARIO.MiTS.Common.Data.Plotter;

/// <summary>
/// Paper sizes for plotted sheets.
/// </summary>
public enum PaperType
{
    A0_Plus,
    A0,
    A1,
    A3,
}
