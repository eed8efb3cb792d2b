/*
 * Supplies successive string identifiers, one for each GenerateNext call.
 */
namespace DALSARIO.MiTS.Data.Engine.ClashAnalysis
{
    public interface IIDGenerator
    {
        string GenerateNext();
    }
}
