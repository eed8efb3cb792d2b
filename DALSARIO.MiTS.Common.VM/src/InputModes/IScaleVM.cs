/*
 * Exposes the drawing scale a view model works with.
 */
using DALSARIO.MiTS.Common.Data;

namespace DALSARIO.MiTS.Common.VM.InputModes
{
    public interface IScaleVM
    {
        DrawingScale Scale { get; }
    }
}
