using System;
using System.Collections.Specialized;
using System.Linq;
using DALSARIO.MiTS.Common.Data.Verification;
using DALSARIO.Road.Data.Entities.Junctions;
using DALSARIO.Road.Engine.EntityEngines;
using DALSARIO.Road.Engine.EntityEngines.Junctions;

namespace DALSARIO.Road.Engine.Verification
{
    /// <summary>
    /// Reports an error when a junction has lost one of its roads, or the minor road's end no
    /// longer refers to it.
    /// </summary>
    public class JunctionAttachmentVerification : VerificationBase
    {
        private readonly JunctionTEngine _junction;
        private readonly ProjectEngine _project;
        private readonly IEntityDisplayFactory<JunctionT> _displayFac;

        public JunctionAttachmentVerification(JunctionTEngine junction, ProjectEngine project, IEntityDisplayFactory<JunctionT> displayFac)
        {
            _junction = junction;
            _project = project;
            _displayFac = displayFac;
            ((INotifyCollectionChanged)_project.RoadStrings).CollectionChanged += OnChanged;
            _junction.GeometryChanged += OnChanged;
            // This runs once now, so a junction that is already detached is reported at once.
            OnChanged(null, EventArgs.Empty);
        }

        private bool IsAttached
        {
            get
            {
                var junction = _junction.Junction;
                var roads = _project.Project.RoadStrings;
                // Both roads must still belong to the project.
                if (!roads.Contains(junction.MajorRoad) || !roads.Contains(junction.MinorRoad)) return false;
                // The minor road's end on the junction's side must point back to this junction. A
                // road that was moved to another junction fails here.
                var end = junction.AtStartOfMinor ? junction.MinorRoad.JunctionStart : junction.MinorRoad.JunctionEnd;
                return end == junction;
            }
        }

        private void OnChanged(object sender, EventArgs e)
        {
            var junction = _junction.Junction;
            UpdateUniqueOutput(!IsAttached, new AttachmentOutput(
                $"Junction {junction.Mark} is not attached to both of its roads",
                _displayFac.Create(junction)));
        }

        public override void Dispose()
        {
            ((INotifyCollectionChanged)_project.RoadStrings).CollectionChanged -= OnChanged;
            // Both subscriptions are removed, matching the constructor.
            _junction.GeometryChanged -= OnChanged;
            base.Dispose();
        }

        private class AttachmentOutput : VerificationOutput
        {
            public AttachmentOutput(string message, IEntityDisplay display)
                : base(message, Level.Error, display, "Attach the junction to the end of the minor road again, or delete it")
            {
            }
        }
    }
}
