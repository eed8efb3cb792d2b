/*
 * Reports changes to one road string. The base watches its horizontal and vertical alignment
 * points, lines and curves and its cross sections, and three further events are forwarded to the
 * same base notification.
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
   public class RoadStringChangedMonitor : ProjectChangedMonitorBase
   {
      public RoadStringChangedMonitor(RoadString rs, IProjectMonitorData data) : base(data, rs.HorizontalAlignment.Points, // HA
                                                                                    rs.HorizontalAlignment.Lines,
                                                                                    rs.HorizontalAlignment.Curves,
                                                                                    rs.VerticalAlignment.Points, // VA
                                                                                    rs.VerticalAlignment.Lines,
                                                                                    rs.VerticalAlignment.Curves,
                                                                                    rs.CrossSections)
      {
         // OnChanged(object, EventArgs) can also be bound to PropertyChanged, because delegate
         // parameter contravariance accepts EventArgs in place of PropertyChangedEventArgs.
         rs.RoadOffsets.OffsetsChanged += OnChanged;
         rs.CurveWideningProperties.PropertyChanged += OnChanged;
         rs.SuperelevationProperties.PropertyChanged += OnChanged;
      }

      private void OnChanged(object sender, EventArgs e)
      {
         // Calls the base's parameterless OnChanged, so every source here raises the same change
         // notification.
         OnChanged();
      }

   }
}
