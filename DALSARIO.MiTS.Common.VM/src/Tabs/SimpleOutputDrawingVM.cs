/*
 * Abstract base for docked output drawing tabs. Subclasses supply Renderers and may override the
 * layers, factors, section title and render mode. Extensions joins those renderers with a
 * background-colour renderer built from LayoutSettings and with the measure, area-measure and
 * tooltip view models held in Params. DrawingContent builds a fresh layer list and a
 * drawing-settings view model through the injected factory on each read, and mouse positions come
 * from the shared MousePositionHelper.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.MiTS.Common.VM.Various;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DALSARIO.MiTS.Common.VM.WpfUtilities.Docking;
using DALSARIO.MiTS.Common.VM.Renderers;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.VM.Dialogs;
using DALSARIO.MiTS.Common.Data.Plotter;
using DALSARIO.MiTS.Common.Data.Rendering;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.MiTS.Common.Data.Layers;
using DALSARIO.MiTS.Common.VM.InputModes;
using DALSARIO.MiTS.Common.VM.Tabs.Print;
using DALSARIO.Utilities;

namespace DALSARIO.MiTS.Common.VM.Tabs
{
	public abstract class SimpleOutputDrawingVM : DockElement, ITabWithDrawingContent, INavigatable, ICADTab, IMeasurable, IMousePositionProvider, IResultTab, IPrintableExportable
	{
		private readonly Params _params;
		/// <summary>
		/// Factory that receives the layers, the layout settings, this tab and a header, and builds
		/// DrawingContent.
		/// </summary>
		private readonly Func<LayersVM, LayoutSettings, ICADTab, string, VDDrawingVM> _vdDrawingVM;
		private readonly BackgroundSettingsRendererVM _blkColorRender;
		public abstract IEnumerable<IDocumentVMExtension> Renderers { get; }

		/// <summary>
		/// Section title.
		/// </summary>
		public virtual SectionTitle SectionTitle => SectionTitle.Inherit;
		/// <summary>
		/// Render mode for initial eye.
		/// </summary>
		public virtual RenderMode RenderMode => RenderMode.Default;
		/// <summary>
		/// Layers that will be displayed.
		/// </summary>
		public virtual IEnumerable<ILayer> Layers { get; }
		/// <summary>
		/// BackgroundColor is re-raised when LayoutSettings.Color changes; LayoutSettings must be
		/// non-null when it is read.
		/// </summary>
		[Delegator(nameof(LayoutSettings), nameof(LayoutSettings.Color))]
		/// <summary>
		/// Background to be set.
		/// </summary>
		public Color BackgroundColor => LayoutSettings.Color.ToSystemColor();
		protected LayoutSettings LayoutSettings { get; }
		public virtual bool IsUnitless => false;

		public InputDocumentProperties DocumentProperties
		{
			get => Get<InputDocumentProperties>();
			set => Set(value);
		}
		public MousePositionHelper MouseHelper { get; } = new MousePositionHelper();
		[Delegator(nameof(Renderers))]
		public IEnumerable<IDocumentVMExtension> Extensions => this.Renderers.Concat(new IDocumentVMExtension[] { _blkColorRender, _params.MeasureVM, _params.MeasureAreaVM, _params.ToolTip });
		public MeasureVM MeasureVM => _params.MeasureVM;

		public MeasureAreaVM MeasureAreaVM => _params.MeasureAreaVM;
		public INavigationProvider NavigationProvider
		{
			get => Get<INavigationProvider>();
			set => Set(value);
		}
		[Delegator(nameof(MouseHelper), nameof(MouseHelper.MousePosition))]
		public MousePosition MousePosition => MouseHelper.MousePosition;
		MeasureVM IMeasurable.MeasureVM => _params.MeasureVM;

		MeasureAreaVM IMeasurable.MeasureAreaVM => _params.MeasureAreaVM;

		protected SimpleOutputDrawingVM(string id, DockingConfig config, IEnumerable<ILayer> layers, LayoutSettings layoutSettings, Params param, Func<LayersVM, LayoutSettings, ICADTab, string, VDDrawingVM> vddrawingVM, LoggerHelpers axProp) : base(id, config, axProp)
		{
			_vdDrawingVM = vddrawingVM;
			Layers = layers;
			_params = param;
			LayoutSettings = layoutSettings;
			RaisePropertyChanged(nameof(LayoutSettings));
			_blkColorRender = new BackgroundSettingsRendererVM(LayoutSettings, new RenderCollection());
			// IsAvailable has no setter, so this assigns its backing field; a subclass override
			// returns its own value instead.
			IsAvailable = true;
		}
		public virtual string ToolTip => null;
		public virtual bool IsAvailable { get; }

		public virtual double XFactor => 1;

		public virtual double YFactor => 1;

		public virtual ITabPropertiesVM DrawingContent
		{
			get
			{
				// Each read creates new LayerVM wrappers and a new LayersVM, so two reads return
				// distinct objects.
				var layersVM = new ObservableCollectionEx<LayerBaseVM>(Layers.Select(l => new LayerVM(l)));
				var layersvm = new LayersVM(layersVM);
				return _vdDrawingVM(layersvm, LayoutSettings, this, "Output Settings");
			}
		}
		public override void Dispose()
		{
			// Drops the navigation provider and document properties before the base cleanup runs.
			NavigationProvider = null;
			DocumentProperties = null;
			base.Dispose();
		}

		public class Params
		{
			public MeasureVM MeasureVM { get; }
			public MeasureAreaVM MeasureAreaVM { get; }
			public ToolTipVM ToolTip { get; }
			public Params(Func<ToolTipVM, MeasureVM> measure, Func<ToolTipVM, MeasureAreaVM> measureArea, ToolTipVM toolTip)
			{
				// Both measure factories receive the same tooltip, which is also kept in ToolTip.
				MeasureVM = measure(toolTip);
				MeasureAreaVM = measureArea(toolTip);
				ToolTip = toolTip;
			}
		}
	}
}
