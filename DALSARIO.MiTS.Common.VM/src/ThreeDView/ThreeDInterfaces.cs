namespace DALSARIO.MiTS.Common.VM.ThreeDView
{
    /// <summary>
    /// An entry of the 3D view's button bar: a button or a separator.
    /// </summary>
    public interface IEyeshotButtonElement
    {
    }

    /// <summary>
    /// An entry of the 3D view's context menu.
    /// </summary>
    public interface IMenuItemVM
    {
        string Header { get; }

        System.Windows.Input.ICommand Command { get; }
    }
}
