/*
 * Reports an error when a T junction's major and minor roads have different elevations where the
 * minor road meets the major road. A private AsyncCalculation computes the result in the
 * background. The outer class restarts it whenever the junction geometry or either road's vertical
 * geometry changes, and turns each finished result into outputs. A null result means the heights
 * agree or cannot be compared, and it clears the outputs; a non-null result is added as an output.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.Data.Async;
using DALSARIO.MiTS.Common.Data.Verification;
using DALSARIO.Road.Data.Entities;
using DALSARIO.Road.Data.Entities.Vertical;
using DALSARIO.Road.Engine.EntityEngines.Junctions;
using DALSARIO.Road.Engine.Geometry;
using DALSARIO.Road.Engine.Ranges;

namespace DALSARIO.Road.Engine.Verification
{
    public class JunctionHeightVerification : VerificationBase
    {
        /// <summary>
        /// Shared background computation; its IsValueAvailable notification drives both the outputs
        /// and IsComputing.
        /// </summary>
        private readonly Calculation _calc;
        private readonly JunctionTEngine _junction;

        public JunctionHeightVerification(JunctionTEngine j, IEntityDisplayFactory<RoadString> roadDisplayFac, IEntityDisplayFactory<VerticalPoint> displayFac, BackgroundTasksManager tasksManager)
        {
            _calc = new Calculation(j, roadDisplayFac, displayFac, tasksManager);
            _calc.PropertyChanged += OnCalculationChanged;

            _junction = j;
            // Any of these three events restarts the calculation, so the result follows junction
            // changes and vertical edits on either road.
            j.GeometryChanged += OnGeometryChanged;
            j.MajorRoad.Geometries.VerticalGeometryChanged += OnGeometryChanged;
            j.MinorRoad.Geometries.VerticalGeometryChanged += OnGeometryChanged;

            _calc.UpdateValueAsync();
        }

        private void OnCalculationChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(_calc.IsValueAvailable))
            {
                // A result is read only once the calculation reports one as available; until then
                // v stays null and the outputs are cleared.
                var v = _calc.IsValueAvailable ? _calc.GetValue(null) : null;
                if (v == null) ClearOutputs();
                else AddOutput(v, true);
                RaisePropertyChanged(nameof(IsComputing));
            }
        }

        public override bool IsComputing => !_calc.IsValueAvailable;

        private void OnGeometryChanged(object sender, EventArgs e)
        {
            _calc.UpdateValueAsync();
        }

        public override void Dispose()
        {
            // Unhooks the same three handlers the constructor attached, so the junction and roads
            // no longer call into this object.
            _junction.GeometryChanged -= OnGeometryChanged;
            _junction.MajorRoad.Geometries.VerticalGeometryChanged -= OnGeometryChanged;
            _junction.MinorRoad.Geometries.VerticalGeometryChanged -= OnGeometryChanged;
            base.Dispose();
        }

        private class Calculation : AsyncCalculation<JunctionHeightOutput>
        {
            private readonly IEntityDisplayFactory<VerticalPoint> _displayFac;
            private readonly IEntityDisplayFactory<RoadString> _roadDisplayFac;

            private JunctionTEngine Junction { get; }

            public Calculation(JunctionTEngine junction, IEntityDisplayFactory<RoadString> roadDisplayFac, IEntityDisplayFactory<VerticalPoint> displayFac, BackgroundTasksManager tasksManager) : base("Verifying junction elevation", tasksManager)
            {
                _displayFac = displayFac;
                _roadDisplayFac = roadDisplayFac;
                Junction = junction;
                UpdateValueAsync();
            }
            
            protected override JunctionHeightOutput Calculate(CalculationContext context)
            {
                var ch1 = Junction.MajorRoad.VerticalAlignment.ContainsChainage(Junction.IntersectionChainage);
                
                // The minor road meets the major road at one of its ends: chainage 0 when it
                // starts at the junction, otherwise its full length. For a 120 m minor road that
                // ends at the junction, collChainage is 120.
                var collChainage = Junction.Junction.AtStartOfMinor ? 0 : Junction.MinorRoad.Length;
                var ch2 = Junction.MinorRoad.VerticalAlignment.ContainsChainage(collChainage);

               
                var different = false;
                var msgContent = string.Empty;
                
                // If either chainage lies outside its road's vertical alignment, different stays
                // false and no error is produced.
                if (ch1 && ch2)
                {
                    //Compares the vertical alignments of the two roads at the collection chainage
                    var e2 = Junction.MinorRoad.GetElevation(collChainage).ToString("n3");
                    var e1 = Junction.MajorRoad.GetElevation(Junction.IntersectionChainage).ToString("n3");

                    // Elevations are compared as strings rounded to three decimals, so 12.3454 and
                    // 12.3449 both give 12.345 and count as equal.
                    different = e1 != e2;
                    msgContent = $"([{Junction.MinorRoad.Mark}] : {e2}m - [{Junction.MajorRoad.Mark}] : {e1}m)";
                    
                }
                if (!different)
                    return null;

                var points = Junction.Junction.MinorRoad.VerticalAlignment.Points;
                // The error display always shows the minor road. If the minor road's vertical
                // alignment has points, it also shows the vertical point at the end that meets the
                // major road.
                var displays = new List<IEntityDisplay>{_roadDisplayFac.Create(Junction.Junction.MinorRoad)};

                if (Junction.MinorRoad.VerticalAlignment.Points.Any())
                    displays.Add(_displayFac.Create(Junction.Junction.AtStartOfMinor ? points.First() : points.Last()));

                return new JunctionHeightOutput(
                    "Road elevations are not the same at the junction. " + msgContent,
                    VerificationOutput.Level.Error,
                    new CompositeEntityDisplay(displays),
                    "Click on me to go to the vertical alignment, and click on Auto Adjust to adjust the vertical level to the correct level"
                );
            }
        }

        /// <summary>
        /// Defines the output of the JunctionHeight Verification
        /// </summary>
        private class JunctionHeightOutput : VerificationOutput
        {
            public JunctionHeightOutput(string message, Level type, IEntityDisplay display, string suggestion) : base(message, type, display, suggestion)
            {
            }
        }

    }
}
