/*
 * Measures the horizontal gap between two nodes in three stages of decreasing severity and stores
 * the first that applies in ClashInfo. The stages are inner diameters touching or overlapping,
 * outer diameters touching or overlapping, and outer surfaces within MinClearance; otherwise the
 * result is OK. ClashingProfile draws circles at each node's PositionOriginal for highlighting,
 * while the measurement uses Position.
 */
using DigitalRune.Geometry.Collisions;
using System;
using System.Collections.Generic;

namespace DALSARIO.MiTS.Data.Engine.ClashAnalysis.CollisionDetection
{
    public class NodeNodeClash : HorizontalClash
    {
        public Data.INodeClash Node1 { get; }
        public Data.INodeClash Node2 { get; }

        public override Common.Data.EntityMarker ClashEntity1
        {
            get
            {
                return new Common.Data.EntityMarker(Node1.EntityType,Node1.Mark);
            }
        }
        public override Common.Data.EntityMarker ClashEntity2
        {
            get
            {
                return new Common.Data.EntityMarker(Node2.EntityType, Node2.Mark);
            }
        }
        public NodeNodeClash(CollisionDomain domain, Data.INodeClash node1, Data.INodeClash node2, double maxDim, double minClearance) :
            base(domain, maxDim, minClearance)
        {
            this.Node1 = node1;
            this.Node2 = node2;
        }

        public override Common.Data.CompositeShape ClashingProfile
        {
            get
            {
                return new Common.Data.CompositeShape(new List<Common.Data.IHighlightShape>()
                {
                    new Common.Data.CircleShape(Node1.PositionOriginal,Node1.OuterDiameter/2.0,10),
                    new Common.Data.CircleShape(Node2.PositionOriginal,Node2.OuterDiameter/2.0,10),
                });
            }
        }

        /// <summary>
        /// Maps Node2's centre onto Node1's profile outline and subtracts Node2's radius from the
        /// distance to that point. Taking the mapped point as the nearest point on the outline:
        /// centres 2.0 apart with radii 0.5 and 0.6 put it 1.5 from Node2's centre, giving
        /// clearance 0.9; zero or less means the circles meet.
        /// </summary>
        private HorizontaClashInfo ComputeClashInfo2(MiTS.Common.Data.HorzClashStatus clashStatus,
                Func<Data.INodeClash, Geometry.PolygonD> effectiveNode1Profile,
                Func<Data.INodeClash, double> effectiveNode2Radius)
        {
            Geometry.PointD mapPoint = effectiveNode1Profile(Node1).MapPointToProfile(Node2.Position);
            double actualClearance = mapPoint.Distance(Node2.Position) - effectiveNode2Radius(Node2);
            return new HorizontaClashInfo(clashStatus, actualClearance);
        }

        public override void Analyse()
        {
            var physicalClash = ComputeClashInfo2(MiTS.Common.Data.HorzClashStatus.Node_Node_Clash_Physical,
                n => new Geometry.Circle(n.Position, n.InnerDiameter / 2.0).ToPolygon(),
               n => n.InnerDiameter / 2.0);

            // A zero or negative clearance between inner diameters is the most severe result and
            // ends the analysis.
            if (physicalClash.Clearance <= 0)
            {
                ClashInfo = physicalClash;
                return;
            }

            var outerclash = ComputeClashInfo2(MiTS.Common.Data.HorzClashStatus.Node_Node_Clash_OuterCollar,
               n => new Geometry.Circle(n.Position, n.OuterDiameter / 2.0).ToPolygon(),
               n => n.OuterDiameter / 2.0);

            if (outerclash.Clearance <= 0)
            {
                ClashInfo = outerclash;
                return;
            }

            var minclash = ComputeClashInfo2(MiTS.Common.Data.HorzClashStatus.Node_Node_Clash,
              n => new Geometry.Circle(n.Position, n.OuterDiameter / 2.0).ToPolygon(),
              n => n.OuterDiameter / 2.0);

            // The last stage repeats the outer-diameter measurement. A positive gap up to
            // MinClearance is reported as Node_Node_Clash with its clearance; anything larger
            // becomes OK with clearance 0.
            ClashInfo = (minclash.Clearance <= MinClearance) ? minclash :
                new HorizontaClashInfo(MiTS.Common.Data.HorzClashStatus.OK, 0.0);
        }
    }
}
