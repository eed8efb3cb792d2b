using DALSARIO.DraNet.Data.Parameters;
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.Data.Async;
using DALSARIO.MiTS.Common.Data.ChangeMonitors;
using DALSARIO.MiTS.Common.Data.Verification;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace DALSARIO.DraNet.Data.Verification
{
    /// <summary>
    /// Verification for catchment overlap
    /// </summary>
    public class CatchmentOverlapVerification : PolygonOverlapVerification<Catchment>
    {
        /// <summary>
        /// The base receives the live catchment set and a function that produces each boundary in
        /// counter-clockwise order. Overlaps are reported at Warning level, and the work is run
        /// through the given task manager.
        /// </summary>
        public CatchmentOverlapVerification(PolygonNetworkMonitor<Catchment> catchments, BackgroundTasksManager tskManager, IEntityDisplayFactory<IEnumerable<Catchment>> displayFac)
            :base(catchments.AllEntities, ()=>catchments.AllEntities.Select(c => c.Boundary.ReturnCounterClockWise()), "Catchment", false, VerificationOutput.Level.Warning, tskManager, displayFac)
        {
            // Any change in the catchment network reruns the overlap check.
            catchments.NetworkChanged += OnNetworkChanged;
            // Runs the check once for the catchments that already exist when the object is
            // created.
            Update();
        }

        private void OnNetworkChanged(object sender, EventArgs e)
        {
            Update();
        }
    }
}
