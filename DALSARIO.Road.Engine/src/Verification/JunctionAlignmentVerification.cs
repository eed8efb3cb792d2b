using System;
using System.Linq;
using DALSARIO.MiTS.Common.Data.Verification;
using DALSARIO.Road.Data.Entities.Junctions;
using DALSARIO.Road.Engine.EntityEngines.Junctions;

namespace DALSARIO.Road.Engine.Verification
{
    /// <summary>
    /// Reports an error when the junction end of the minor road no longer meets its major road.
    /// </summary>
    public class JunctionAlignmentVerification : VerificationBase
    {
        private readonly JunctionTEngine _junction;
        private readonly PotentialJunctionDetection _detection;
        private readonly IEntityDisplayFactory<JunctionT> _displayFac;

        public JunctionAlignmentVerification(JunctionTEngine junction, PotentialJunctionDetection detection, IEntityDisplayFactory<JunctionT> displayFac)
        {
            _junction = junction;
            _detection = detection;
            _displayFac = displayFac;
            _junction.GeometryChanged += OnGeometryChanged;
            // This runs once now, so a junction that is already broken is reported without waiting
            // for a geometry change.
            OnGeometryChanged(null, EventArgs.Empty);
        }

        private bool IsAligned
        {
            get
            {
                var points = _junction.MinorRoad.HorizontalAlignment.Points;
                // With fewer than two points the road has no usable end, so this counts as not
                // aligned and the error is raised.
                if (points.Count < 2) return false;
                // The junction sits at the minor road's first point when AtStartOfMinor is set,
                // otherwise at its last point.
                var end = _junction.Junction.AtStartOfMinor ? points.First() : points.Last();
                // The end is aligned only when detection still finds a potential junction there. A
                // null result means the error is reported.
                return _detection.FindPotential(end.Position, _junction.MajorRoad, _junction.MinorRoad, _junction.Junction.AtStartOfMinor) != null;
            }
        }

        private void OnGeometryChanged(object sender, EventArgs e)
        {
            var junction = _junction.Junction;
            UpdateUniqueOutput(!IsAligned, new AlignmentOutput(
                $"The minor road {junction.MinorRoad.Mark} of junction {junction.Mark} does not meet the major road {junction.MajorRoad.Mark}",
                _displayFac.Create(junction)));
        }

        public override void Dispose()
        {
            // Unsubscribing stops the engine from calling this verification after disposal and
            // from keeping it alive.
            _junction.GeometryChanged -= OnGeometryChanged;
            base.Dispose();
        }

        private class AlignmentOutput : VerificationOutput
        {
            public AlignmentOutput(string message, IEntityDisplay display)
                : base(message, Level.Error, display, "Move the end of the minor road onto the major road, or delete the junction")
            {
            }
        }
    }
}
