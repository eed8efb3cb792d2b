/*
 * Defines a combo box property editor for choosing a running network. Each item is a
 * RunningNetworkProperty drop-down built from the current network and the available ones, and it
 * is displayed by the network's Name.
 */
using DALSARIO.MiTS.Common.UI.SF.Tabs.PropertyEditors;
using DALSARIO.Networks.Data;

namespace DALSARIO.Networks.PropertyGrid
{
    public class RunningNetworkEditor :
        ComboBoxEditorEx<RunningNetworkProperty, RunningNetwork>
    {
        public RunningNetworkEditor() :
            base((dt, dts) => new RunningNetworkProperty(dt, dts))
        {

        }
    }

    public class RunningNetworkProperty :
        DALSARIO.MiTS.Common.VM.Tabs.PropertyEditors.DropDownList<RunningNetwork>
    {
        public RunningNetworkProperty(RunningNetwork val, System.Collections.Generic.IEnumerable<RunningNetwork> types)
            : base(val, types)
        {

        }

        public override string ToString() => Value.Name;
    }
}
