/*
 * Warns when a road's horizontal plan line crosses itself. A nested AsyncCalculation rebuilds the
 * answer in the background each time the road geometries report a horizontal change. The outer
 * verification listens for its availability flag to refresh the warning and its own IsComputing
 * state. The test splits the plan into straight segments and looks for a crossing between any two
 * segments that are not neighbours.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using DALSARIO.Road.Engine.EntityEngines;
using DALSARIO.Road.Engine.Geometry;
using DALSARIO.MiTS.Common.Data.Async;
using DALSARIO.MiTS.Common.Data.Verification;
using DALSARIO.Road.Data.Entities;
using DALSARIO.Road.Data.Entities.Horizontal;
using DALSARIO.Library.Mvvm;
using DALSARIO.Geometry;
using HorizontalAlignment = DALSARIO.Road.Data.Entities.Horizontal.HorizontalAlignment;

namespace DALSARIO.Road.Engine.Verification
{ 
    public class SelfIntersectionVerification : VerificationBase
    {
        private readonly RoadStringEngine _road;
        private readonly SelfIntersectionCalculation _calculation;

        public SelfIntersectionVerification(RoadStringEngine road, BackgroundTasksManager tasksManager)
        {
            _road = road;
            _calculation = new SelfIntersectionCalculation(road.Geometries, road.Road.HorizontalAlignment, tasksManager);
            _calculation.PropertyChanged += OnCalculationChanged;
        }

        private void OnCalculationChanged(object sender, PropertyChangedEventArgs e)
        {
            // Until a result is available the flag stays false, so no warning is shown for a
            // pending calculation; IsComputing is raised here because it is derived from the same
            // flag.
            if (e.PropertyName == nameof(_calculation.IsValueAvailable))
            {
                var isSelfIntersect = _calculation.IsValueAvailable && _calculation.GetValue();
                var output = new VerificationOutput("Road self-intersects.",
                    VerificationOutput.Level.Warning, null, "make sure the road is not self-intersecting");
                UpdateOutput(isSelfIntersect, output);
                RaisePropertyChanged(nameof(IsComputing));
            }
        }

        public override bool IsComputing => !_calculation.IsValueAvailable;

        private class SelfIntersectionCalculation : AsyncCalculation<bool>
        {
            private readonly RoadGeometries _geoms;
            private readonly HorizontalAlignment _alignment;

            public SelfIntersectionCalculation(RoadGeometries geoms, HorizontalAlignment alignment, BackgroundTasksManager tasksManager)
                : base("Checking for self-intersection", tasksManager)
            {
                _geoms = geoms;
                // Through the weak subscription, the geometries object does not keep this
                // calculation alive through its event.
                WeakEventManager<RoadGeometries, EventArgs>.AddHandler(geoms, nameof(RoadGeometries.HorizontalGeometryChanged), OnGeometryChanged);
                _alignment = alignment;
                // The alignment must already be stored here, because the first calculation starts
                // at once and reads it.
                UpdateValueAsync();
            }

            private void OnGeometryChanged(object sender, EventArgs e)
            {
                UpdateValueAsync();
            }

            protected override bool Calculate(CalculationContext context)
            {
                var points = _geoms.MarkedStringLine().Get2DPoints();
                var lines = new List<LineD>();
                for (int i = 0; i < points.Count - 1; i++)
                {
                    var l = new LineD(points[i], points[i + 1]);
                    // Segments shorter than 0.001 come from repeated points and are dropped, so a
                    // zero-length piece never counts as a crossing.
                    if (l.Length < 0.001)
                    {
                        //ignore duplicate point
                    }
                    else
                    {
                        lines.Add(l);
                    }
                }

                // On a closed alignment the last segment meets the first at the closing point, so
                // the inner loop below leaves it out.
                var closed = _alignment.IsClosed ? 1 : 0;

                var ip = new PointD();
                // Each segment is compared only with segments at least two places later, which
                // skips the neighbour that shares its end point. With five segments on a closed
                // alignment, i = 0 checks 2 and 3, i = 1 checks 3, and i = 2 checks none; fewer
                // than three segments return false.
                for (int i = 0; i < lines.Count-2; i++)
                {
                    var l1 = lines[i];
                    for (int j = i+2; j < lines.Count - closed; j++)
                    {
                        var l2 = lines[j];
                        if (l1.IsIntersectOnLine(l2, out ip))
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
        }
    }
}
