/*
 * Wraps a pipe record as a directed 3D branch between two newly built node entities, with the
 * direction chosen at construction. When reversed, the constructor swaps the end nodes and their
 * invert levels and reverses the bend points. Every later query (gradient, interpolation,
 * traversal, polyline) therefore reads from StartNode toward EndNode. The traversal helpers
 * identify a node by its Mark and return the opposite or the same end, optionally paired with that
 * end's invert level.
 */
using System;
using DALSARIO.Geometry;
using DALSARIO.NodeBranchCompute.Data;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.LoopWin.Data
{
    public class PipeDrawEntity : IBranch3D<NodeDrawEntity>
    {
        public double StartIL { get; }
        public double EndIL { get; }
        /// <summary>
        /// Fall per unit length from start to end: invert levels 10.0 and 9.5 over a Length of 50
        /// give 0.01, and a rising pipe gives a negative value.
        /// </summary>
        public double GradientReal => (StartIL - EndIL) / Length;


        public List<PointD> IntermediatePoints { get; }
        public PipeProperty PipeProp { get; }
        public NodeDrawEntity StartNode { get; }
        INode IBranch.EndNode => EndNode;
        INode IBranch.StartNode => StartNode;
        public NodeDrawEntity EndNode { get;}

        public Tuple<NodeDrawEntity, double> GetNextNode2(NodeDrawEntity oneNode)
        {
            // Ends are matched by Mark rather than by reference, because the constructor builds
            // new NodeDrawEntity objects for each pipe; a node matching neither end throws, and if
            // both ends share a Mark the start wins.
            if (oneNode.Mark == StartNode.Mark) return new Tuple<NodeDrawEntity, double>(EndNode, EndIL);
            if (oneNode.Mark == EndNode.Mark) return new Tuple<NodeDrawEntity, double>(StartNode, StartIL);
            throw new System.NotImplementedException();
        }

        public Tuple<NodeDrawEntity, double> GetThisNode(NodeDrawEntity oneNode)
        {
            if (oneNode.Mark == StartNode.Mark) return new Tuple<NodeDrawEntity, double>(StartNode, StartIL);
            if (oneNode.Mark == EndNode.Mark) return new Tuple<NodeDrawEntity, double>(EndNode, EndIL);
            throw new System.NotImplementedException();
        }

        public NodeDrawEntity GetNextNode(NodeDrawEntity oneNode)
        {
            if (oneNode.Mark == StartNode.Mark) return EndNode;
            if (oneNode.Mark == EndNode.Mark) return StartNode;
            throw new System.NotImplementedException();
        }

        public PipeDrawEntity(PipeProperty pipeProperty, bool isReverse)
        {
            PipeProp = pipeProperty;

            // Nodes and invert levels are swapped together, so StartIL always belongs to
            // StartNode.
            StartNode = new NodeDrawEntity(isReverse ? pipeProperty.ToNodeProperty : pipeProperty.FromNodeProperty);
            StartIL = isReverse ? pipeProperty.EndInvertLevel : pipeProperty.StartInvertLevel;

            EndNode = new NodeDrawEntity(isReverse ? pipeProperty.FromNodeProperty : pipeProperty.ToNodeProperty);
            EndIL = isReverse ? pipeProperty.StartInvertLevel : pipeProperty.EndInvertLevel;

            Mark = pipeProperty.Mark;
            Diameter = pipeProperty.Diameter;
            PipeType = pipeProperty.PipeType;

            Length = pipeProperty.Length;
            // Without reversal this is the PipeProperty's own list instance, so changes show
            // through both; the reversed case is a separate copy.
            IntermediatePoints =
                isReverse ? Enumerable.Reverse(PipeProp.IntermediatePoints).ToList() : PipeProp.IntermediatePoints;
        }

        public double Length { get; }

        public double MaterialThickness => 0;

        public double Diameter { get; }
        public string PipeType { get; }

        public string Mark {get; }

        public double LengthInM => Length / 1000;

        public double IntermediateIl(double t)
        {
            double start = StartIL;
            double end = EndIL;
            // Linear interpolation: start 10, end 9 and t = 0.25 give 9.75; t outside 0..1
            // extrapolates.
            var value = start + t * (end - start);
            return value;
        }

        public double IntermediateGillDiff(double t)
        {
            double start = StartNode.GroundLevel - StartIL;
            double end = EndNode.GroundLevel - EndIL;
            // Interpolates ground-minus-invert depth: ends of 12 - 10 = 2 and 11.5 - 9 = 2.5 give
            // 2.25 at t = 0.5.
            var value = start + t * (end - start);
            return value;
        }


        public List<LineD> SkeletonLine()
        {
            var ret = new List<LineD> { };
            // N points yield N - 1 consecutive segments, so a pipe without bends yields one line.
            for (int i = 0; i < AllPoints.Count - 1; i++)
            {
                ret.Add(new LineD(AllPoints[i], AllPoints[i + 1]));
            }
            return ret;
        }

        public List<PointD> AllPoints
        {
            get
            {
                // Rebuilt on each access as start position, bends, then end position, in the
                // oriented order.
                var ptList = new List<PointD> { StartNode.Position };
                ptList.AddRange(IntermediatePoints);
                ptList.Add(EndNode.Position);
                return ptList;
            }
        }
    }
}
