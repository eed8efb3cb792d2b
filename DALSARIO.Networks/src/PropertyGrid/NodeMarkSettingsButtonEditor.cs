/*
 * Binds the generic property grid button editor to the node mark display view model type.
 */
using DALSARIO.Networks.SpreadInput;
using DALSARIO.MiTS.Common.UI.SF.Tabs.PropertyEditors;

namespace DALSARIO.Networks.PropertyGrid
{
    public class NodeMarkSettingsButtonEditor : ButtonEditor<NodeMarkDisplayEditVM>
    {
    }
}
