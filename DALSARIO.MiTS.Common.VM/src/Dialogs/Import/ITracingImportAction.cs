/*
 * Runs a tracing import asynchronously, returning a Boolean task result.
 */
using System.Threading.Tasks;

namespace DALSARIO.MiTS.Common.VM.Dialogs.Import
{
    public interface ITracingImportAction
    {
        Task<bool> DoImport();
    }
}
