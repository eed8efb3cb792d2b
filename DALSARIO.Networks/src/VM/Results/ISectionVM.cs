/*
 * Extends the common section view model with a check for an edge by its mark.
 */
namespace DALSARIO.Networks.VM.Results
{
    public interface ISectionVM : MiTS.Common.VM.Results.ISectionVM
    {
        bool ContainsEdge(string edgeMark);
    }
}
