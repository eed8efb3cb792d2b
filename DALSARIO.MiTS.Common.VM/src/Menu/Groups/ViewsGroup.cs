/*
 * Builds the Views ribbon group: six large ViewButtons, one per view type, each with an
 * IViewCommand the factory creates for that type. The Verification entry is requested through the
 * IVerificationVM interface rather than a concrete class. Each button's enabled and selected
 * states then follow its command.
 */
using DALSARIO.MiTS.Common.VM.Menu.Buttons;
using DALSARIO.MiTS.Common.VM.Menu.Commands;
using DALSARIO.MiTS.Common.VM.Tabs;
using DALSARIO.MiTS.Common.VM.Various;

namespace DALSARIO.MiTS.Common.VM.Menu.Groups
{
    public class ViewsGroup : Group
    {
        public ViewsGroup(ViewCommandFactory commandFactory)
        {
            Header = "Views";
            Buttons = new System.Collections.ObjectModel.ObservableCollection<IRibbonItem>(
                    new IRibbonItem[]
                    {
                    new ViewButton(commandFactory.Create<SpreadInputVM>(), "Spread Input","spreadInput"),
                    new ViewButton(commandFactory.Create<PropertyGridVM>(), "Properties","properties"),
                    new ViewButton(commandFactory.Create<DrawingVM>(), "Drawing","drawing"),
                    new ViewButton(commandFactory.Create<TracingTabVM>(), "Tracing","tracing"),
                    new ViewButton(commandFactory.Create<IVerificationVM>(),"Verification","verification"),
                    new ViewButton(commandFactory.Create<BackgroundTasksVM>(),"Background Tasks","backgroundTasks")
                    }
                );

        }
    }
}
