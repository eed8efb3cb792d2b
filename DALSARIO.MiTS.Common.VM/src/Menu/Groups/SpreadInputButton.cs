/*
 * A ViewButton subtype with no behaviour of its own; command, label and icon key pass straight to
 * ViewButton.
 */
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.VM.Menu.Buttons;
using DALSARIO.MiTS.Common.VM.Menu.Commands;
using DALSARIO.MiTS.Common.VM.Tabs;

namespace DALSARIO.MiTS.Common.VM.Menu.Groups
{
    public class SpreadInputButton : ViewButton
    {
        public SpreadInputButton(IViewCommand command, string label, string iconKey) : base(command, label, iconKey)
        {
        }
    }
}
