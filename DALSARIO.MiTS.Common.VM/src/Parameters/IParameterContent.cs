/*
 * Parameter content that can reset to defaults and prepare a commit, returning a Boolean.
 */
namespace DALSARIO.MiTS.Common.VM.Parameters
{
    public interface IParameterContent
    {
        void SetToDefaults();

        bool PrepareCommit();
    }
}
