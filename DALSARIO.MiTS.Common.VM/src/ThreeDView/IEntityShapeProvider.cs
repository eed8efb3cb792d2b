namespace DALSARIO.MiTS.Common.VM.ThreeDView
{
    /// <summary>
    /// A 3D view feature whose entity shapes are drawn while it is rendered.
    /// </summary>
    public interface IEntityShapeProvider
    {
        bool IsRendered { get; }
    }
}
