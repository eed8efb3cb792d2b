/*
 * Holds a fixed set of tab view models, the selected tab, the close-button style and the docking
 * side as observable values, and selects the first tab on construction.
 */
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Library.Mvvm;

namespace DALSARIO.MiTS.Common.VM.Tabs
{
  public class TabControlVM : ObservableObject, ITabControlVM
  {
    public CloseButtonType CloseButtonType
    {
      get => Get<CloseButtonType>();
      set => Set(value);
    }

    public DockingEnum Dock
    {
      get => Get<DockingEnum>();
      set => Set(value);
    }

    public IEnumerable<ITabItemVM> SubTabs { get; }

    public ITabItemVM SelectedTab
    {
      get => Get<ITabItemVM>();
      set => Set(value);
    }

    public TabControlVM(params ITabItemVM[] tabItems) : this(tabItems.ToList())
    {
    }

    public TabControlVM(IEnumerable<ITabItemVM> tabItems)
    {
      SubTabs = tabItems;
      RaisePropertyChanged(nameof(SubTabs));
      // First() throws InvalidOperationException when no tabs are passed, so at least one tab is
      // required. The params overload hands over a new list, not the caller's array.
      SelectedTab = SubTabs.First();
    }
  }
}
