namespace DALSARIO.MiTS.Common.VM.Results
{
    /// <summary>
    /// A section shown in a module's results.
    /// </summary>
    public interface ISectionVM
    {
    }
}
