/*
 * Builds the 'Views' ribbon group with buttons for the spread input and verification views. The
 * factory produces each button's command for the view model type given as its type argument.
 */
using System.Collections.ObjectModel;
using DALSARIO.Library.Mvvm.Commands;
using DALSARIO.MiTS.Common.VM.Menu.Buttons;
using DALSARIO.MiTS.Common.VM.Menu.Output;
using DALSARIO.MiTS.Common.VM.Tabs;

namespace DALSARIO.MiTS.Common.VM.Menu.Groups
{
    public class CommonViewGroup : Group
    {
        public CommonViewGroup(Commands.ViewCommandFactory commandFactory)
        {
            Header = "Views";
            Buttons = new ObservableCollection<IRibbonItem>
            {
                new ViewButton(commandFactory.Create<SpreadInputVM>(), "Spread Input", "spreadInput"),
                new ViewButton(commandFactory.Create<IVerificationVM>(), "Verification", "verification"),
            };
        }
    }
}
