/*
 * Lookup converter from document view-model extensions to document extensions; its constructor
 * registers no mappings.
 */
using DALSARIO.MiTS.Common.UI.SF.DefaultResources;
using DALSARIO.MiTS.Common.VM.Renderers;

namespace DALSARIO.MiTS.Common.UI.SF.Rendering;

public class VDocLookupConverter : LookupConverterBase<IDocumentVMExtension, IDocumentExtension>
{
    public VDocLookupConverter()
    {
    }
}
