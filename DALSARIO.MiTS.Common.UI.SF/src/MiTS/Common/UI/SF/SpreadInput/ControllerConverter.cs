/*
 * Lookup converter from collection view models to spread input controllers; its constructor
 * registers no mappings.
 */
using DALSARIO.MiTS.Common.UI.SF.DefaultResources;
using DALSARIO.MiTS.Common.UI.SF.Tabs.SpreadInput;
using DALSARIO.MiTS.Common.VM.SpreadInput;

namespace DALSARIO.MiTS.Common.UI.SF.SpreadInput
{
    public class ControllerConverter : LookupConverterBase<ICollectionVM, ISpreadInputController>
    {
        public ControllerConverter()
        {
        }
    }
}
