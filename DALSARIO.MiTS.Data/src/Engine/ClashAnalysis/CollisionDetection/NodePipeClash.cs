/*
 * Measures how close a pipe passes to a node in plan and stores the first result that applies in
 * ClashInfo. The stages are a physical clash (node inner diameter against pipe inner width), an
 * outer-collar clash (outer sizes), and a proximity result within MinClearance. Each stage counts
 * only when IsPipeOnTopNode finds the pipe's top above the node's bottom level. When no stage
 * applies, ClashInfo is null and the caller drops the clash.
 */
using DigitalRune.Geometry.Collisions;
using DALSARIO.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.MiTS.Data.Engine.ClashAnalysis.CollisionDetection
{
    public class NodePipeClash : HorizontalClash
    {
        public Data.INodeClash Node { get; }
        public Data.IPipeClash Pipe { get; }
        public override Common.Data.EntityMarker ClashEntity1
        {
            get
            {
                return new Common.Data.EntityMarker(Node.EntityType, Node.Mark);
            }
        }
        public override Common.Data.EntityMarker ClashEntity2
        {
            get
            {
                return new Common.Data.EntityMarker(Pipe.EntityType, Pipe.Mark);
            }
        }
        public NodePipeClash(CollisionDomain domain, Data.INodeClash node, double maxDim, Data.IPipeClash pipe, double minClearance) :
            base(domain, maxDim, minClearance)
        {
            this.Node = node;
            this.Pipe = pipe;

        }

        public override Common.Data.CompositeShape ClashingProfile
        {
            get
            {
                return new Common.Data.CompositeShape(new List<Common.Data.IHighlightShape>()
                {
                    new Common.Data.CircleShape(Node.PositionOriginal,Node.OuterDiameter/2.0,10),
                    new Common.Data.LineShape(Pipe.ShapeOriginal),
                });
            }
        }
        private HorizontaClashInfo ComputeDistanceInfo()
        {
            // The proximity stage uses outer sizes and reports status Node_Pipe_OK when clearance
            // is at most MinClearance; the caller keeps it because that status differs from OK.
            var dist = ComputeClashInfo2(MiTS.Common.Data.HorzClashStatus.Node_Pipe_OK, Node, n => n.OuterDiameter / 2.0, Pipe, Pipe.OuterDiameter);
            if (IsPipeOnTopNode() && dist.Clearance <= MinClearance) return dist;
            return null;

        }
        /// <summary>
        /// Determines whether the top of the pipe lies above the bottom level of the node.
        /// </summary>
        private bool IsPipeOnTopNode()
        {
            // The node centre is mapped onto the pipe's plan profile and converted to a position
            // along the pipe line, where the invert level is read. Invert level plus height is
            // divided by 1000 before it is compared with BottomLevel: invert 2500 and height 300
            // give 2.8, which against a bottom level of 3.0 returns false, so no clash is
            // reported.
            var pointOnProfile = Pipe.Profile.MapPointToProfile(Node.Position);
            var linePos = Pipe.Shape.ToList().MapPointToLinePos(pointOnProfile);
            double pipeOTop = (Pipe.InvertLevelAt(linePos) + Pipe.Height ) / 1000.0;
            double nearestObstacle = Node.BottomLevel;
            return pipeOTop > nearestObstacle;
        }

        private HorizontaClashInfo ComputeClashInfo2(MiTS.Common.Data.HorzClashStatus clashStatus, Data.INodeClash Manhole,
           Func<Data.INodeClash, double> effectiveRadius, Data.IPipeClash Pipe, double effectiveWidth)
        {

            // Clearance is the distance from the node centre to its mapped point on the pipe's
            // profile widened to effectiveWidth, minus the node's effective radius; zero or less
            // means the two overlap.
            PointD mapPoint = Pipe.EffectiveProfile(effectiveWidth).MapPointToProfile(Manhole.Position);
            double actualClearance = mapPoint.Distance(Manhole.Position) - effectiveRadius(Manhole);

            return new HorizontaClashInfo(clashStatus, actualClearance);
        }

        private HorizontaClashInfo ComputeClashInfo(Func<Data.INodeClash, double> radiusOfNodeInfluence, double effectiveWidth, MiTS.Common.Data.HorzClashStatus clashStatus)
        {
            var info = ComputeClashInfo2(clashStatus, Node, radiusOfNodeInfluence, Pipe, effectiveWidth);
            // The physical and outer-collar stages require actual overlap (clearance at most 0),
            // not just closeness.
            if (IsPipeOnTopNode() && info.Clearance <= 0.0) return info;
            return null;


        }
        public override void Analyse()
        {
            var physicalClash = ComputeClashInfo(
                n => n.InnerDiameter / 2.0, Pipe.InnerDiameter, MiTS.Common.Data.HorzClashStatus.Node_Pipe_Clash_Physical);

            if (physicalClash != null)
            {
                ClashInfo = physicalClash; return;
            }

            var outerClash = ComputeClashInfo(n => n.OuterDiameter / 2.0, Pipe.OuterDiameter, MiTS.Common.Data.HorzClashStatus.Node_Pipe_Clash_OuterCollar);
            if (outerClash != null)
            {
                ClashInfo = outerClash; return;
            }

            ClashInfo = ComputeDistanceInfo();


        }
    }
}
