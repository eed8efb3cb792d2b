namespace DALSARIO.MiTS.Common.Data.Rendering;

/// <summary>
/// Whether a text's justification is chosen by the drawing or set by the user.
/// </summary>
public enum TextPositionSetting
{
    BestPosition,
    Custom
}
