/*
 * Monitors a project's survey points, building one SurveyPointCollectionMonitor for each named
 * point collection, tied to the project's end-area data and earthworks results.
 */
using System.Collections.Generic;
using DALSARIO.EW3D.Data;
using DALSARIO.EW3D.Data.ChangeMonitors;
using DALSARIO.EW3D.Data.Entities;
using DALSARIO.MiTS.Common.Data;

namespace DALSARIO.Road.Data
{
   public class SurveyPointsChangedMonitor : SurveyPointsChangedMonitorBase
   {
      private readonly Project _proj;

      public SurveyPointsChangedMonitor(Project proj, IProjectMonitorData data) : base(proj.SurveyPoints, data)
      {
         // _proj must be set before any monitor is built, as SurveyPointFunc reads it.
         _proj = proj;
         AddMonitors(_spDatabase);

      }

      protected override SurveyPointCollectionMonitor SurveyPointFunc(KeyValuePair<string, SurveyPointCollection> collection)
      {
         return new SurveyPointCollectionMonitor(_proj.EndAreaData, _proj.Outputs.EarthWorksResults, _data, collection.Key, collection.Value);
      }
   }
}
