/*
 * Exportables provider that offers nothing: the exportables sequence yields no items and the
 * options are empty.
 */
using DALSARIO.MiTS.Common.Data.Entities;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.MiTS.Common.VM.ThreeDView;
using DALSARIO.MiTS.Common.VM.Tabs;
using DALSARIO.MiTS.Common.VM.WpfUtilities.Docking;
using DALSARIO.Protection.VM;
using DALSARIO.Utilities.Logs;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace DALSARIO.MiTS.Common.VM.Dialogs
{
    public class BIMEmptyProvider : IBIMExportablesProvider
    {
        public IEnumerable<DALSARIO.MiTS.Common.VM.Dialogs.BIMExportEntity> Exportables
        {
            get { yield break; }
        }
        /// <summary>
        /// A new dictionary is built on every read, so entries a caller adds are not kept.
        /// </summary>
        public Dictionary<string, bool?> Options => new Dictionary<string, bool?>();
    }
}
