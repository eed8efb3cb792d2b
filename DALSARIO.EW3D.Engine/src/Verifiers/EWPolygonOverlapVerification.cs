/*
 * Extends the polygon overlap check so that it runs again whenever the earthworks results publish
 * a new snap-rounded geometry, and it always reports overlaps at error level. The handler is
 * registered through PropertyChangedEventManager, a weak event subscription, so the results object
 * does not keep this verifier alive. Updates are skipped while the snap-rounded value is not yet
 * available.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using DALSARIO.MiTS.Common.Data.Verification;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Async;
using DALSARIO.MiTS.Common.Data.Entities;
using DALSARIO.EW3D.Data;
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm.DataStructures;

namespace DALSARIO.EW3D.Engine.Verifiers
{
    public class EWPolygonOverlapVerification<T> : PolygonOverlapVerification<T>
        where T : INotifyPropertyChanged, IPolygonShape, IMarkedEntity
    {
        private readonly IEW3DResults _results;

        public EWPolygonOverlapVerification(
            IObservableList<T> collection,
            IEW3DResults results,
            Func<IEnumerable<PolygonD>> snapRounded,
            string name,
            bool doInitialize,
            BackgroundTasksManager tskManager,
            IEntityDisplayFactory<IEnumerable<T>> display = null) : 
            
            base(collection, snapRounded, name, doInitialize, VerificationOutput.Level.Error, tskManager, display)
        {
            _results = results;
            PropertyChangedEventManager.AddHandler(results, OnSnapRoundedChanged, nameof(results.SnapRounded));
        }

        private void OnSnapRoundedChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_results.SnapRounded.IsAvailable)
            {
                Update();
            }
        }
    }
}
