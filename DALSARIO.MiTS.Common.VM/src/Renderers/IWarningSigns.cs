namespace DALSARIO.MiTS.Common.VM.Renderers
{
    /// <summary>
    /// renderers which provides possibility of rendering warning signs should be able to handle it
    /// </summary>
    public interface IWarningSigns
    {
        /// <summary>
        /// handle a call for waring sign
        /// return true if handled, otherwise false
        /// </summary>
        bool HandleMouseMove();

        /// <summary>
        /// handle a warning sign
        /// </summary>
        bool HandleMouseUp(MouseClickButton e);
    }

    /// <summary>
    /// standard mouse click buttons
    /// </summary>
    public enum MouseClickButton
    {
        /// <summary>
        /// None comes first and is the default value zero, so an uninitialised value means no
        /// button. Member order fixes the other values.
        /// </summary>
        None, Left, Middle, Right
    }
}
