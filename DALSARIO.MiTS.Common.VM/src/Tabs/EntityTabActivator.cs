/*
 * Brings entity tabs forward when the object selection gains new items. The constructor subscribes
 * to the selection's PropertyChanged, and each change compares the new Items with the previous
 * set. Of the tabs Input, SpreadInput, Properties and ThreeDPL, it activates each visible one
 * whose current parent is neither the active entity document nor a parent already handled, so at
 * most one tab per parent comes forward. Focus is read before the activations and restored after
 * them.
 */
using DALSARIO.MiTS.Common.VM.Tabs;
using DALSARIO.MiTS.Common.VM.WpfUtilities.Docking;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace DALSARIO.MiTS.Common.VM.Tabs
{
	public class EntityTabActivator
	{
		private readonly DockingVMContainer _docking;
		private readonly Various.ObjectSelection _selection;
		private readonly IUIElement _windowElement;
		private IEnumerable _previousSelection;
		public EntityTabActivator(DockingVMContainer docking, Various.ObjectSelection selection, IUIElement windowElement)
		{
			_docking = docking;
			_selection = selection;
			_windowElement = windowElement;
			selection.PropertyChanged += OnSelectionChanged;
		}
		private void OnSelectionChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName != nameof(_selection.Items) || _docking.ViewModel == null)
			{
				return;
			}
			if (_selection.Items != null)
			{
				var a = (_previousSelection ?? Enumerable.Empty<object>()).Cast<object>();
				var b = (_selection.Items ?? Enumerable.Empty<object>()).Cast<object>();
				_previousSelection = _selection.Items;
				// Only added items trigger activation, so removing items returns early: a previous
				// selection of {A,B} followed by {B} yields no new item.
				if (!b.Except(a).Any()) return;
				var entityTabs = new[] { "Input", "SpreadInput", "Properties", "ThreeDPL" };
				var manager = _docking.ViewModel;
				var activeDocument = manager.ActiveDocument?.ID ?? string.Empty;
				// A non-entity active document becomes null, so it excludes no parent.
				if (!entityTabs.Contains(activeDocument)) activeDocument = null;
				_windowElement.GetFocusElement();
				var activated = new HashSet<string>();
				foreach (var tabID in entityTabs)
				{
					var tab = manager.Documents.SingleOrDefault(d => d.ID == tabID) as DockElement;
					if (ShouldActivate(tab, activated, activeDocument))
					{
						tab.Activate();
						activated.Add(tabID);
					}
				}
				_windowElement.SetFocusElement();
			}
			else
			{
				_previousSelection = null;
			}
		}
		private bool ShouldActivate(DockElement tab, HashSet<string> activated, string active)
		{
			if (tab == null || tab.State == DockState.AutoHidden || tab.State == DockState.Hidden)
			{
				return false;
			}
			var parentID = tab.CurrentParent;
			if (parentID == null || parentID == active || activated.Contains(parentID))
			{
				return false;
			}
			return true;
		}
	}
}
