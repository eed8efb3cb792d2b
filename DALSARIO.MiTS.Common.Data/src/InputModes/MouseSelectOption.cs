namespace DALSARIO.MiTS.Common.Data.InputModes;

/// <summary>
/// How the mouse selects entities: one by one, or all that a drawn polygon crosses or holds.
/// </summary>
public enum MouseSelectOption
{
    Normal,
    CrossPolygon,
    WindowPolygon
}
