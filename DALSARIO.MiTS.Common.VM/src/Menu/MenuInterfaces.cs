namespace DALSARIO.MiTS.Common.VM.Menu
{
    /// <summary>
    /// An entry of the application menu.
    /// </summary>
    public interface IApplicationMenuItem
    {
    }

    /// <summary>
    /// An entry of a ribbon group.
    /// </summary>
    public interface IRibbonItem
    {
    }
}
