/*
 * Supplies the batch exportables offered to export commands.
 */
using DALSARIO.MiTS.Common.VM.Exporting;
using System.Collections.Generic;

namespace DALSARIO.MiTS.Common.VM.Menu.Commands
{
    public interface IExportablesProvider
    {
        IEnumerable<IBatchExportable> Exportables { get; }
    }
}
