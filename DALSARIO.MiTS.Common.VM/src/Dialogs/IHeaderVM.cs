/*
 * Exposes column chooser settings keyed by header name for a view.
 */
using System.Collections.Generic;

namespace DALSARIO.MiTS.Common.VM.Dialogs
{
    public interface IHeaderVM
    {
        Dictionary<string, ColumnChooserItems> Headers { get; }
    }
}
