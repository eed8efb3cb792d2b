namespace DALSARIO.MiTS.Common.UI.SF.Parameters;

/// <summary>The columns of the text styles table, in display order.</summary>
public enum TextColumns
{
    Name,
    Font,
    Size,
    Color,
    Bold,
    Italic,
    Underline,
    Caps,
    Justify
}
