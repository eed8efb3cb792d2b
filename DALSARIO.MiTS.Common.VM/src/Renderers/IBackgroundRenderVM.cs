namespace DALSARIO.MiTS.Common.VM.Renderers
{
    /// <summary>
    /// ViewModel for H2OPackageRenderer
    /// </summary>
    public interface IBackgroundRenderVM
    {
        /// <summary>
        /// if true, renderers should be rendered
        /// </summary>
        bool ShowTracing { get; }

        /// <summary>
        /// if true, renderers should be drawn above everything
        /// </summary>
        bool ShowOnTop { get; }
    }
}
