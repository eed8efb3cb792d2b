namespace DALSARIO.MiTS.Common.VM.InputModes
{
    /// <summary>
    ///     container for group of alike input modes. Provides facility to load the input modes at once
    /// </summary>
    public interface IInputModesContainer
    {
        /// <summary>
        ///     ask the input modes to initiate their values by the corresponding properties of a project
        /// </summary>
        void Reset();
    }
}
