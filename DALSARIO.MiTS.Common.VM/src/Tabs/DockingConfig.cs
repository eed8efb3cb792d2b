/*
 * Describes how a docked tab behaves: its tab style, which of close, float, dock and auto-hide it
 * allows, its dock side and an optional parent ID. Three static presets build these settings. The
 * copy constructor lets callers start from a preset and change single settings, as the drawing and
 * tracing tabs do with ParentID.
 */
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.VM.WpfUtilities.Docking;

namespace DALSARIO.MiTS.Common.VM.Tabs
{
	public class DockingConfig
	{
		/// <summary>
		/// Each preset getter builds a new object, so changing a returned preset never alters the
		/// next read.
		/// </summary>
		public static DockingConfig WinFormMainTab { get => new DockingConfig { TabStyle = FormTabStyle.WinForm, CanClose = false, CanFloat = false, CanDock = false, CanAutoHide = false, Side = DockSide.Tabbed }; }
		public static DockingConfig WinFormsMovableTab { get => new DockingConfig { TabStyle = FormTabStyle.WinForm, CanClose = true, CanFloat = true, CanDock = true, CanAutoHide = false, Side = DockSide.Tabbed }; }
		public static DockingConfig WPFTab { get => new DockingConfig { TabStyle = FormTabStyle.WPF, CanClose = true, CanFloat = true, CanDock = true, CanAutoHide = true, Side = DockSide.Tabbed }; }
		public enum FormTabStyle { WinForm, WPF }
		public DockingConfig() { }
		/// <summary>
		/// Copies every setting.
		/// </summary>
		public DockingConfig(DockingConfig baseOn)
		{
			TabStyle = baseOn.TabStyle;
			CanClose = baseOn.CanClose;
			CanFloat = baseOn.CanFloat;
			CanDock = baseOn.CanDock;
			CanAutoHide = baseOn.CanAutoHide;
			Side = baseOn.Side;
			ParentID = baseOn.ParentID;
		}
		
		public FormTabStyle TabStyle { get; set; }
		public bool CanClose { get; set; }
		public bool CanFloat { get; set; }
		public bool CanDock { get; set; }
		public bool CanAutoHide { get; set; }
		public DockSide Side { get; set; }
		public string ParentID { get; set; }
	}
}
