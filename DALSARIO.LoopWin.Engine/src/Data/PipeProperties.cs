/*
 * Keeps the project's list of pipes and the operations that add, insert, copy, remove, merge and
 * crossing-check them, plus their binary save and load. Every add path first calls CheckDuplicate,
 * which throws on a conflicting pipe between the same nodes or returns true when the new pipe must
 * become a Pump. The add methods set proj.BatchUpdate to true before changing the list and back to
 * false before returning a pipe. Nodes are found by their Mark string in proj.Nodes.Record.
 */
using DALSARIO.Geometry;
using DALSARIO.LoopWin.Data.Pipes;
using DALSARIO.Parameters.LoopWin;
using DALSARIO.Utilities.Helper;
using DALSARIO.Utilities.Interface;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace DALSARIO.LoopWin.Data
{
    public class PipeProperties : IMESSerialize
    {
        /// <summary>
        /// Shared by every method for node lookup, parameters, undo points and, through proj.Pipes,
        /// for the duplicate and crossing checks.
        /// </summary>
        private Project proj;

        public PipeProperties(Project proj)
        {
            this.proj = proj;
            Record = new List<PipeProperty>();
        }

        /// <summary>
        /// AddAt inserts by index, so list order is set by callers; Serialize writes pipes in this
        /// order and Deserialize1 restores it.
        /// </summary>
        public List<PipeProperty> Record { get; set; }

        public int Count => Record.Count;

        public void Clear()
        {
            Record.Clear();
        }

        /// <summary>
        /// Adds a pipe drawn between two existing nodes, rejecting unknown nodes, self-crossing
        /// routes and lengths outside the configured limits.
        /// </summary>
        public PipeProperty Add(string fromNode, string toNode, List<PointD> intermediatePoints, string pipeType, double diameter, bool iterate, bool reverseLabeling)
        {
            // This runs before the node lookup, so a conflicting pipe throws ArgumentException
            // even when a node mark is unknown.
            bool isPump = CheckDuplicate(fromNode, toNode);

            NodeProperty fromNodeProperty = proj.Nodes.Record.Find(n => n.Mark == fromNode);
            NodeProperty toNodeProperty = proj.Nodes.Record.Find(n => n.Mark == toNode);

            // An unknown node mark returns null without showing a message.
            if ((fromNodeProperty == null) || (toNodeProperty == null))
            {
                return null;
            }

            // The route runs from-node position, intermediate points, to-node position; for
            // example (0,0), (3000,0), (3000,4000) gives segments of 3000 and 4000, a length of
            // 7000 mm.
            List<PointD> allPoints = new List<PointD>();
            allPoints.Add(fromNodeProperty.Position);
            allPoints.AddRange(intermediatePoints);
            allPoints.Add(toNodeProperty.Position);
            List<LineD> allLines = new List<LineD>();
            double pipeLengthInMM = 0;
            for (int i = 0; i < allPoints.Count - 1; i++)
            {
                PointD fromPoint = allPoints[i];
                PointD toPoint = allPoints[i + 1];
                allLines.Add(new LineD(fromPoint, toPoint));
                pipeLengthInMM += allLines[i].Length;
            }

            if (PipeProperty.IsPipeSelfCrossing(allLines))
            {
                MessageBox.Show("The pipe can't be added because it is self crosing.");
                return null;
            }

            // A pipe type not in the configured list is replaced by the first configured type.
            if (!proj.Parameter.LoopWinPipeTypes.PipesList.Select(p => p.Type).ToList().Contains(pipeType))
                pipeType = proj == null ? "" : proj.Parameter.LoopWinPipeTypes.PipesList[0].Type;

            var minL = proj.Parameter.LoopWinInputLimit.MinPipeLength;
            var maxL = proj.Parameter.LoopWinInputLimit.MaxPipeLength;
            // The limits are in metres and the length in millimetres, hence the factor 1000; a
            // MinPipeLength of 0.5 rejects anything under 500 mm.
            if (pipeLengthInMM < minL * 1000)
            {
                MessageBox.Show("Pipe length cannot be shorter than " + minL.ToString("0.###") + "m.");
                return null;
            }
            if (pipeLengthInMM > maxL * 1000)
            {
                MessageBox.Show("Pipe length cannot be longer than " + maxL.ToString("0.###") + "m.");
                return null;
            }

            string mark = Mark.GenerateNew(Record.Select(p => p.Mark).ToList());

            // Invert level is ground level minus the configured depth; ground 100.0 with depth 1.2
            // gives 98.8.
            double fromInvertLevel = fromNodeProperty.GroundLevel - proj.Parameter.LoopWinDetailLayers.InvertLevelDepth;

            double toInvertLevel = toNodeProperty.GroundLevel - proj.Parameter.LoopWinDetailLayers.InvertLevelDepth;

            PipeProperty newPipe = new PipeProperty(proj, mark, fromNode, toNode, fromInvertLevel, toInvertLevel, intermediatePoints, pipeType, diameter, iterate, reverseLabeling);

            proj.BatchUpdate = true;

            // The Pump category is set before the pipe enters Record and before the undo point is
            // taken.
            if (isPump)
            {
                newPipe.Category = new Pump();
            }
            Record.Add(newPipe);

            proj.SetUndoPoint("Add pipe");

            proj.BatchUpdate = false;

            return newPipe;
        }

        /// <summary>
        /// Adds a pipe from table values with a given mark, length and HWC; there are no geometry,
        /// length or node-existence checks and the pipe type is empty.
        /// </summary>
        public PipeProperty Add(string mark, string fromNode, string toNode, double lengthInM, double hwc, double diameter)
        {
            // An unknown node counts as ground level 0, so its invert level becomes minus the
            // invert level depth.
            double fromInvertLevel = (proj.Nodes.Record.Find(n => n.Mark == fromNode)?.GroundLevel ?? 0) - proj.Parameter.LoopWinDetailLayers.InvertLevelDepth;
            double toInvertLevel = (proj.Nodes.Record.Find(n => n.Mark == toNode)?.GroundLevel ?? 0) - proj.Parameter.LoopWinDetailLayers.InvertLevelDepth;

            bool isPump = CheckDuplicate(fromNode, toNode);
            PipeProperty pipe = new PipeProperty(proj, mark, fromNode, toNode, fromInvertLevel, toInvertLevel, new List<PointD>(), "", diameter, false, false);
            pipe.LengthInM = lengthInM;
            pipe.HWC = hwc;

            proj.BatchUpdate = true;

            if (isPump)
            {
                pipe.Category = new Pump();
            }

            Record.Add(pipe);
            proj.SetUndoPoint("Add pipe");

            proj.BatchUpdate = false;

            return pipe;
        }

        /// <summary>
        /// Same steps as the table Add above, but the pipe is inserted at rowIndex; List.Insert
        /// throws ArgumentOutOfRangeException for an index below 0 or above Count.
        /// </summary>
        public PipeProperty AddAt(int rowIndex, string mark, string fromNode, string toNode, double lengthInM, double hwc, double diameter)
        {
            double fromInvertLevel = (proj.Nodes.Record.Find(n => n.Mark == fromNode)?.GroundLevel ?? 0) - proj.Parameter.LoopWinDetailLayers.InvertLevelDepth;
            double toInvertLevel = (proj.Nodes.Record.Find(n => n.Mark == toNode)?.GroundLevel ?? 0) - proj.Parameter.LoopWinDetailLayers.InvertLevelDepth;

            bool isPump = CheckDuplicate(fromNode, toNode);
            PipeProperty pipe = new PipeProperty(proj, mark, fromNode, toNode, fromInvertLevel, toInvertLevel, new List<PointD>(), "", diameter, false, false);
            pipe.LengthInM = lengthInM;
            pipe.HWC = hwc;

            proj.BatchUpdate = true;

            if (isPump)
            {
                pipe.Category = new Pump();
            }

            Record.Insert(rowIndex, pipe);
            proj.SetUndoPoint("Add pipe");

            proj.BatchUpdate = false;

            return pipe;
        }


        /// <summary>
        /// Copies referencePipe with two new nodes carrying the original end nodes' attributes,
        /// then offers to delete the original.
        /// </summary>
        public PipeProperty Add(PipeProperty referencePipe, PointD pos)
        {
            // Batch mode is on for the whole copy and is turned off again on every return.
            proj.BatchUpdate = true;

            NodeProperty origFromNode = proj.Nodes.Record.Find(n => n.Mark == referencePipe.FromNode);
            NodeProperty origToNode = proj.Nodes.Record.Find(n => n.Mark == referencePipe.ToNode);

            // The new end nodes are placed at the start and end points of this line derived from
            // the first segment and pos.
            LineD posOffset = referencePipe.Lines[0].ParallelLine(pos);

            NodeProperty fromNode = proj.Nodes.Add(posOffset.StartPoint,
                origFromNode.Fix,
                origFromNode.WaterDemand,
                origFromNode.GroundLevel,
                origFromNode.TankWaterLevel,
                origFromNode.IsFixHead,
                origFromNode.NodeHead,
                origFromNode.HasAdditionalNodeHead,
                origFromNode.AdditionalNodeHead,
                origFromNode.Hydrant);

            if (fromNode == null)
            {
                proj.BatchUpdate = false;
                return null;
            }

            NodeProperty toNode = proj.Nodes.Add(posOffset.EndPoint,
                origToNode.Fix,
                origToNode.WaterDemand,
                origToNode.GroundLevel,
                origToNode.TankWaterLevel,
                origToNode.IsFixHead,
                origToNode.NodeHead,
                origToNode.HasAdditionalNodeHead,
                origToNode.AdditionalNodeHead,
                origToNode.Hydrant);

            // The from node is removed again so a failed copy leaves no unused node behind.
            if (toNode == null)
            {
                proj.Nodes.Remove(fromNode);
                proj.BatchUpdate = false;
                return null;
            }

            // Goes through the drawing Add, so the type, length and crossing checks apply to the
            // copy too.
            PipeProperty newPipe = proj.Pipes.Add(fromNode.Mark,
                toNode.Mark,
                referencePipe.IntermediatePoints,
                referencePipe.PipeType,
                referencePipe.Diameter,
                referencePipe.Iterate,
                referencePipe.ReverseLabeling);

            // Both new nodes are removed when the pipe itself is rejected.
            if (newPipe == null)
            {
                proj.Nodes.Remove(toNode);
                proj.Nodes.Remove(fromNode);
                proj.BatchUpdate = false;
                return null;
            }

            // On Yes, the original pipe is removed, and each of its end nodes that no remaining
            // pipe touches is removed too.
            DialogResult res = MessageBox.Show("Delete original pipe?", "Delete", System.Windows.Forms.MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
            if (res == DialogResult.Yes)
            {
                proj.Pipes.Remove(referencePipe);

                // The search runs after the removal, so only other pipes keep the node alive.
                if (!proj.Pipes.Record.Exists(d => d.FromNode == referencePipe.FromNode || d.ToNode == referencePipe.FromNode))
                {
                    proj.Nodes.Remove(origFromNode);
                }
                if (!proj.Pipes.Record.Exists(d => d.FromNode == referencePipe.ToNode || d.ToNode == referencePipe.ToNode))
                {
                    proj.Nodes.Remove(origToNode);
                }
            }
            proj.BatchUpdate = false;

            return newPipe;
        }

        /// <summary>
        /// Both marks empty returns false; an existing pipe in the opposite direction throws; an
        /// existing same-direction pump returns true so the new pipe becomes a pump; an existing
        /// same-direction non-pump throws; otherwise false.
        /// </summary>
        private bool CheckDuplicate(string from, string to)
        {
            if (from == string.Empty && to == string.Empty)
            {
                return false;
            }
            if (proj.Pipes.Record.Any(p => (p.FromNode == to) && (p.ToNode == from)))
            {
                throw new ArgumentException("A pipe between these nodes already exists in the opposite direction!\nParallel pipes are only allowed for pumps flowing in the same direction.");
            }
            // Only the first same-direction match is inspected for its category.
            var pipe = proj.Pipes.Record.FirstOrDefault(p => (p.FromNode == from) && (p.ToNode == to));
            if (pipe != null)
            {
                if (pipe.Category is Pump)
                    return true;
                else
                    throw new ArgumentException("A pipe already exists between these nodes, which is not a pump.\nParallel pipes are only allowed for pumps.");
            }
            return false;
        }

        /// <summary>
        /// Unlike the list overload, this leaves accessories in place and sets the undo point even
        /// when the pipe was not in Record.
        /// </summary>
        public void Remove(PipeProperty pipeProperty)
        {
            Record.Remove(pipeProperty);
            proj.SetUndoPoint("Delete pipe");
        }

        /// <summary>
        /// Walks the list backwards, dropping the accessories whose PipeMark matches each pipe
        /// before the pipe itself; the undo point is set only if at least one pipe was removed.
        /// </summary>
        public void Remove(List<PipeProperty> ps)
        {
            bool delete = false;
            for (int i = ps.Count - 1; i >= 0; i--)
            {
                if (Record.Contains(ps[i]))
                {
                    proj.Accessories.Record.RemoveAll(acc => acc.PipeMark == ps[i].Mark);
                    Record.Remove(ps[i]);
                    delete = true;
                }
            }
            if (delete && proj != null)
                proj.SetUndoPoint("Remove pipes");
        }

        /// <summary>
        /// True when any segment of lns crosses any existing pipe segment, or overlaps one; a
        /// crossing exactly at an end of the lns segment does not count, so new segments may meet
        /// existing ones at their ends.
        /// </summary>
        public bool LineCrossWithOtherPipes(List<LineD> lns)
        {
            for (int i = 0; i < proj.Pipes.Count; i++)
            {
                PointD pt = PointD.Empty;
                List<LineD> lines = proj.Pipes.Record[i].Lines;
                for (int j = 0; j < lines.Count; j++)
                {
                    for (int k = 0; k < lns.Count; k++)
                    {
                        LineD line = lines[j];
                        LineD toPipeLine = lns[k];
                        if ((line.Intersect(toPipeLine, out pt, 0) && (pt != toPipeLine.StartPoint) && (pt != toPipeLine.EndPoint)) || line.IsLineOverlap(toPipeLine))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Checks every ordered pair of distinct pipes, so each pair is tested in both directions
        /// and the endpoint exemption is applied from each side.
        /// </summary>
        public bool IsPipeCrossingEachOther()
        {
            PointD pt = PointD.Empty;
            for (int i = 0; i < proj.Pipes.Count; i++)
            {
                List<LineD> lines = proj.Pipes.Record[i].Lines;
                for (int v = 0; v < proj.Pipes.Count; v++)
                {
                    if (i != v)
                    {
                        List<LineD> vlines = proj.Pipes.Record[v].Lines;
                        for (int j = 0; j < lines.Count; j++)
                        {
                            for (int k = 0; k < vlines.Count; k++)
                            {
                                LineD line = lines[j];
                                LineD toPipeLine = vlines[k];
                                if ((line.Intersect(toPipeLine, out pt, 0) &&
                                    (pt != toPipeLine.StartPoint) && (pt != toPipeLine.EndPoint)) ||
                                    line.IsLineOverlap(toPipeLine))
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        #region Serialization/Deserialization

        /// <summary>
        /// Layout: int version (1), int count, then each pipe's own data in list order.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            int version = 1;
            writer.Write(version);

            writer.Write(Record.Count);
            foreach (PipeProperty each in Record)
            {
                each.Serialize(writer);
            }
        }

        /// <summary>
        /// Any version other than 1 throws NotSupportedException.
        /// </summary>
        public void Deserialize(BinaryReader reader)
        {
            int version = reader.ReadInt32();

            if (version == 1)
            {
                Deserialize1(reader);
                return;
            }

            throw new NotSupportedException("Unsupported pipe data version.");
        }

        private void Deserialize1(BinaryReader reader)
        {
            // The count is read before Record is cleared; each item gets proj before reading its
            // own data.
            int count = reader.ReadInt32();

            Record.Clear();
            for (int i = 0; i < count; i++)
            {
                PipeProperty item = new PipeProperty(proj);
                item.Deserialize(reader);
                Record.Add(item);
            }
        }
        #endregion

        /// <summary>
        /// Joins two pipes that meet at a shared node into one; false when either pipe is not in
        /// Record or they do not meet head to tail.
        /// </summary>
        public bool Merge(PipeProperty leftPipe, PipeProperty rightPipe)
        {
            if (!Record.Contains(leftPipe) || !Record.Contains(rightPipe))
            {
                return false;
            }
            PipeProperty keep;
            PipeProperty gets_removed;
            // Argument order is free: whichever pipe ends at the shared node is kept and the other
            // is removed.
            if (leftPipe.ToNodeProperty == rightPipe.FromNodeProperty)
            {
                keep = leftPipe;
                gets_removed = rightPipe;
            }
            else if (leftPipe.FromNodeProperty == rightPipe.ToNodeProperty)
            {
                keep = rightPipe;
                gets_removed = leftPipe;
            }
            else
            {
                return false;
            }

            NodeProperty mergingNode = proj.Nodes.Record.Find(n => n.Mark == keep.ToNode);
            // If the segments on both sides of the shared node are parallel, the node position is
            // not kept as a bend; (0,0)-(5,0) followed by (5,0)-(9,0) adds no point, while
            // (5,0)-(5,4) adds (5,0).
            LineD leftLastLine = new LineD(keep.Lines.Last().StartPoint, mergingNode.Position);
            LineD rightFirstLine = new LineD(mergingNode.Position, gets_removed.Lines.First().EndPoint);
            if (!leftLastLine.IsLineParallel(rightFirstLine))
            {
                keep.IntermediatePoints.Add(mergingNode.Position);
            }
            keep.IntermediatePoints.AddRange(gets_removed.IntermediatePoints);

            // The kept pipe now ends where the removed one ended; the shared node stays in
            // proj.Nodes and no undo point is set here.
            keep.UpdateToNode(gets_removed.ToNode);

            // Remove pipe
            Record.Remove(gets_removed);

            return true;
        }
    }
}
