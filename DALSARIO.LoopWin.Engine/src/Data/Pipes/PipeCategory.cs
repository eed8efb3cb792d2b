using DALSARIO.Utilities.Interface;

namespace DALSARIO.LoopWin.Data.Pipes
{
    /// <summary>
    /// What a pipe is (a regular pipe, a pump or a valve), saved with its type.
    /// </summary>
    public interface PipeCategory : IMESSerialize
    {
    }

    /// <summary>
    /// The analysis output particular to a pipe's category, saved with its type.
    /// </summary>
    public interface PipeCategoryOutput : IMESSerialize
    {
    }
}
