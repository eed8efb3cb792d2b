/*
 * Builds a one-button ribbon group that runs an auto-fix command, taking the icon, enabled state
 * and tooltip from the given IAutoFix.
 */
using System.Collections.ObjectModel;
using DALSARIO.MiTS.Common.VM.Menu.Buttons;
using DALSARIO.MiTS.Common.VM.Verification.AutoFix;

namespace DALSARIO.MiTS.Common.VM.Menu.Groups
{
    public class AutoFixGroup : Group
    {
        public AutoFixGroup(IAutoFix autoFix)
        {
            Header = "AutoFix";
            Buttons = new ObservableCollection<IRibbonItem>
            {
                new Button(autoFix.FixCommand)
                {
                    // These values are read once here, so later changes on autoFix do not reach
                    // the button. The ToolTip initializer runs after the constructor and replaces
                    // the tooltip copied from FixCommand.
                    ButtonSize = ButtonBase.Size.Large,
                    IconKey = autoFix.ImageSource,
                    IsEnabled = autoFix.IsEnabled,
                    ToolTip = autoFix.ToolTip,
                    Label = "AutoFix"
                }
            };
        }
    }
}
