/*
 * Combines the monitors of a road project. The base watches boundaries, junctions and road
 * strings, while tracing data, parameters and each road string get their own monitors, held in
 * fields. A survey-point monitor is created only for module projects, so that field stays null
 * otherwise.
 */
using System;
using DALSARIO.EW3D.Data;
using DALSARIO.Library.Mvvm.Delegating;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.ChangeMonitors;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.Parameters.Road;
using DALSARIO.Road.Data.Entities;
using DALSARIO.Road.Data.Parameters;
using LongSectDetailLayersTableEntry = DALSARIO.Parameters.Road.LongSectDetailLayers.TableEntry;

namespace DALSARIO.Road.Data
{
   public class ProjectChangedMonitor : ProjectChangedMonitorBase
   {
      readonly IReadOnlyObservableCollectionMapping<RoadStringChangedMonitor> _roads;
      private readonly TracingDataChangedMonitor _tracingMonitor;
      private readonly SurveyPointsChangedMonitor _surveyPointsMonitor;
      private readonly ParametersChangedMonitor _parametersMonitor;
      private readonly IProjectMonitorData _data;

      public ProjectChangedMonitor(Project project, IProjectMonitorData data) : base(data, project.Boundaries, project.Junctions, project.RoadStrings)
      {
         _data = data;
         _tracingMonitor = new TracingDataChangedMonitor(project.TracingData, data);
         if (project.IsModule)
         {
            _surveyPointsMonitor = new SurveyPointsChangedMonitor(project, _data);
         }
         _parametersMonitor = new ParametersChangedMonitor(project, project.Parameters, data);

         // The mapping pairs each road string in the wrapped collection with a
         // RoadStringChangedMonitor built with the same monitor data.
         _roads = ObservableCollectionMapping.Create(ObservableCollectionWrapper.Wrap(project.RoadStrings), rs => new RoadStringChangedMonitor(rs, data));
      }

      private void OnChanged(object sender, EventArgs e)
      {
         OnChanged();
      }
   }
}
