/*
 * Watches a road project's parameter objects and reports their changes through the change-monitor
 * base. It also invalidates computed outputs that depend on particular parameters: slope parameter
 * changes empty the project's platforms, and platform parameter changes dispose every end-area
 * result. Most parameter groups, the output table entry collections and the layer lists are
 * registered with the WPF weak event managers. An empty property name is passed, so changes to any
 * property are delivered. Earthworks parameters go to a separate earthworks parameters monitor,
 * and each layer gets its own monitor, created once at construction.
 */
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using DALSARIO.EW3D.Data;
using DALSARIO.EW3D.Data.ChangeMonitors;
using DALSARIO.EW3D.Data.Volume;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.ChangeMonitors;
using DALSARIO.Road.Data.Parameters;

namespace DALSARIO.Road.Data
{
   public class ParametersChangedMonitor : ChangeMonitorBase
   {
      private readonly DALSARIO.EW3D.Data.ChangeMonitors.ParametersChangedMonitor _ewMonitor;
      private readonly System.Collections.Generic.IEnumerable<LayerChangedMonitor> _layerMonitors;
      private readonly System.Collections.Generic.IEnumerable<SimpleMonitor> _3dLayerMonitors;
      private readonly Project _proj;

      public ParametersChangedMonitor(Project proj, RoadParameters param, IProjectMonitorData data) : base(data)
      {
         _proj = proj;
         // The earthworks monitor is given a new ProjectResult and EndAreaData rather than the
         // project's own instances.
         _ewMonitor = new DALSARIO.EW3D.Data.ChangeMonitors.ParametersChangedMonitor(param.EarthWorks, new ProjectResult(), new EndAreaData(), data);

         // The slope object and its three nested property objects are subscribed separately, since
         // a change inside a nested object is not a property change of its parent.
         PropertyChangedEventManager.AddHandler(param.EarthWorks.Slope, OnSlopeParameterChanged, string.Empty);
         PropertyChangedEventManager.AddHandler(param.EarthWorks.Slope.CutProperties, OnSlopeParameterChanged, string.Empty);
         PropertyChangedEventManager.AddHandler(param.EarthWorks.Slope.FillProperties, OnSlopeParameterChanged, string.Empty);
         PropertyChangedEventManager.AddHandler(param.EarthWorks.Slope.SlopeInProperties, OnSlopeParameterChanged, string.Empty);
         // Platform parameters are both handled here, to drop end-area results, and listened to
         // below like the other groups.
         PropertyChangedEventManager.AddHandler(param.Platform, OnCutFillChanged, string.Empty);

         PropertyChangedEventManager.AddListener(param.ProjectInfo, this, string.Empty);
         PropertyChangedEventManager.AddListener(param.Backup, this, string.Empty);
         PropertyChangedEventManager.AddListener(param.Design.Horizontal, this, string.Empty);
         PropertyChangedEventManager.AddListener(param.Design.Vertical, this, string.Empty);
         PropertyChangedEventManager.AddListener(param.Design.RoadWidth, this, string.Empty);
         PropertyChangedEventManager.AddListener(param.Design.Superelevation, this, string.Empty);
         PropertyChangedEventManager.AddListener(param.Design.Kerbs, this, string.Empty);
         PropertyChangedEventManager.AddListener(param.Design.Kerbs.KerbA, this, string.Empty);
         PropertyChangedEventManager.AddListener(param.Design.Kerbs.KerbB, this, string.Empty);
         PropertyChangedEventManager.AddListener(param.Design.Drains, this, string.Empty);
         PropertyChangedEventManager.AddListener(param.Design.Drains.Block, this, string.Empty);
         PropertyChangedEventManager.AddListener(param.Design.Drains.Box, this, string.Empty);
         PropertyChangedEventManager.AddListener(param.Design.Drains.HalfRound, this, string.Empty);
         PropertyChangedEventManager.AddListener(param.Design.Drains.Trapezoid, this, string.Empty);
         PropertyChangedEventManager.AddListener(param.Design.Drains.VShape, this, string.Empty);
         PropertyChangedEventManager.AddListener(param.Design.CutDrain, this, string.Empty);
         PropertyChangedEventManager.AddListener(param.Design.FillVerge, this, string.Empty);
         PropertyChangedEventManager.AddListener(param.Design.ToeDrain, this, string.Empty);
         PropertyChangedEventManager.AddListener(param.General, this, string.Empty);
         PropertyChangedEventManager.AddListener(param.Platform, this, string.Empty);
         PropertyChangedEventManager.AddListener(param.Output.CrossSection.Parameters, this, string.Empty);
         PropertyChangedEventManager.AddListener(param.Output.Horizontal.Parameters, this, string.Empty);
         // Table entries are collections, so additions and removals are registered through the
         // collection-changed manager instead.
         CollectionChangedEventManager.AddListener(param.Output.Horizontal.Table.Entries, this);
         PropertyChangedEventManager.AddListener(param.Output.Vertical.Parameters, this, string.Empty);
         CollectionChangedEventManager.AddListener(param.Output.Vertical.Table.Entries, this);

         // ToArray creates every layer monitor now and the field keeps them referenced; a lazy
         // query would create none until enumerated.
         _layerMonitors =
            param.InputLayers.Layers
                 .Concat(param.Output.CrossSection.Layers.Layers)
                 .Concat(param.Output.CutFill.Layers)
                 .Concat(param.Output.Horizontal.OutlineLayers.Layers)
                 .Concat(param.Output.Horizontal.PlanLayers.Layers)
                 .Concat(param.Output.Vertical.Layers.Layers)
                 .Select(l => new LayerChangedMonitor(l, data))
                 .ToArray();
         _3dLayerMonitors = param.Output.ThreeDLayers.Layers
               .Select(l => new SimpleMonitor(l, data))
               .ToArray();

      }

      private void OnSlopeParameterChanged(object sender, PropertyChangedEventArgs e)
      {
         // Clearing goes through RoadPlatforms.ClearItems, which also empties its keyed
         // dictionary.
         _proj.Outputs.Platforms.Clear();
      }

      private void OnCutFillChanged(object sender, PropertyChangedEventArgs e)
      {
         foreach (var ea in _proj.EndAreaData.EndAreaDefinitions)
         {
            var container = _proj.EndAreaData.GetContainerFor(ea);
            // The null-conditional call skips containers without results, and setting Results to
            // null afterwards leaves no disposed object attached.
            container.Results?.Dispose();
            container.Results = null;
         }
      }
   }
}
