/*
 * Supplies the entities offered for BIM export together with named tri-state export options.
 */
using System.Collections.Generic;

namespace DALSARIO.MiTS.Common.VM.Dialogs
{
    public interface IBIMExportablesProvider
    {
        Dictionary<string, bool?> Options { get; }

        IEnumerable<BIMExportEntity> Exportables { get; }
    }
}
