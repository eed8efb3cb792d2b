/*
 * Builds the Navigation ribbon group: five small zoom buttons, then the injected pan button. Each
 * zoom button wraps a NavigationalCommand from the injected factory. The factory receives an
 * action that calls one zoom method on an INavigatable's NavigationProvider, together with tooltip
 * text naming the keyboard shortcut.
 */
using DALSARIO.Library.Mvvm.Commands;
using DALSARIO.MiTS.Common.VM.Menu.Buttons;
using DALSARIO.MiTS.Common.VM.Tabs;
using DALSARIO.MiTS.Common.VM.Various;
using System;
using System.Collections.ObjectModel;

namespace DALSARIO.MiTS.Common.VM.Menu.Groups
{
    public class NavigationGroup : Group
    {
        public NavigationGroup(ProjectState state, PanButton panButton, Func<Action<INavigatable>, Object, NavigationalCommand> navigationalCommandFactory)
        {
            base.Header = "Navigation";

            // Zoom Extents and Zoom All share an icon key but call different provider methods.
            Buttons = new ObservableCollection<IRibbonItem>
            {
                new Button(navigationalCommandFactory.Invoke(t => t.NavigationProvider.ZoomIn(), "Shortcut: 'ZI'")) { ButtonSize = ButtonBase.Size.Small, Label = "Zoom In", IconKey = "zoomin" },
                new Button(navigationalCommandFactory.Invoke(t => t.NavigationProvider.ZoomOut(), "Shortcut: 'ZO'")) { ButtonSize = ButtonBase.Size.Small, Label = "Zoom Out", IconKey = "zoomout" },
                new Button(navigationalCommandFactory.Invoke(t => t.NavigationProvider.ZoomWindow(), "Shortcut: 'ZW'")) { ButtonSize = ButtonBase.Size.Small, Label = "Zoom Window", IconKey = "zoomwindow" },
                new Button(navigationalCommandFactory.Invoke(t => t.NavigationProvider.ZoomExtents(), "Shortcut: 'ZE'")) { ButtonSize = ButtonBase.Size.Small, Label = "Zoom Extents", IconKey = "zoomextent" },
                new Button(navigationalCommandFactory.Invoke(t => t.NavigationProvider.ZoomAll(), "Shortcut: 'ZA'")) { ButtonSize = ButtonBase.Size.Small, Label = "Zoom All", IconKey = "zoomextent" },
                panButton
            };
        }
    }
}
