/*
 * Base for dockable tab controls that host sub-tabs. Deriving classes supply the tab list, and
 * dock side, close button style and selected tab are stored observable values.
 */
using System.Collections.Generic;

namespace DALSARIO.MiTS.Common.VM.Tabs.SubTab
{
    public abstract class SubTabControlVM : DockElement,ITabControlVM
    {
        protected SubTabControlVM(string id, DockingConfig config, LoggerHelpers axProperties)
            : base(id, config, axProperties)
        {
        }

        public abstract IEnumerable<ITabItemVM> SubTabs { get; }

        public DockingEnum Dock { get => Get<DockingEnum>();set => Set(value); }

        public CloseButtonType CloseButtonType { get => Get<CloseButtonType>();set=>Set(value); }

        /// <summary>
        /// Virtual so deriving classes can react to or change tab selection.
        /// </summary>
        public virtual ITabItemVM SelectedTab { get=>Get<ITabItemVM>();set=>Set(value);
        }
        
    }
}
