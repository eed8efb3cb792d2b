/*
 * Runs an analysis for a given project instance.
 */
namespace DALSARIO.MiTS.Common.VM.Menu.Commands
{
    public interface IAnalysisVM
    {
        void RunAnalysis(IProjectInstance prj);

    }
}
