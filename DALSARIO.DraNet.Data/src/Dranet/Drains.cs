/*
 * Holds the project's drains in an ordered list and guards edits to that network. Adding a drain
 * looks up its two end node marks in the project's nodes and builds a polyline from their
 * positions and any intermediate points. The drain is rejected if that polyline crosses itself or
 * any existing drain. Removing drains also drops catchments that refer to them, and most edits set
 * a named undo point on the project. Compute walks upstream through drains whose ToNode equals
 * another drain's FromNode to fill each drain's PreviousConcentrationTime. Serialization writes a
 * format version, the count and then each drain in list order, and loading clears the list before
 * rebuilding it in that order.
 */
using DALSARIO.Geometry;
using DALSARIO.PondCAD.Engine;
using DALSARIO.Utilities.Helper;
using DALSARIO.Utilities.Interface;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace DALSARIO.Dranet.Data
{
    public class Drains : IMESSerialize
    {
        public List<Drain> Record { get; set; }
        /// <summary>
        /// Owning project, used to look up nodes and catchments, to set undo points and, in the
        /// overloads below, to reach this same kind of collection through proj.Drains.
        /// </summary>
        Project proj;

        public Drains(Project proj)
        {
            this.proj = proj;
            Record = new List<Drain>();
        }

        public int Count
        {
            get { return Record.Count; }
        }

        public void Clear()
        {
            Record.Clear();
        }

        /// <summary>
        /// Returns null and adds nothing when either node mark is unknown or a crossing check
        /// fails. On success the drain gets a fresh mark generated from the existing drain marks,
        /// is appended to Record, and an undo point is set.
        /// </summary>
        public Drain Add(string fromNode, string toNode, double startIL, bool iterateStartIL, double endIL, bool iterateEndIL, List<PointD> intermediatePoints, DALSARIO.Parameters.DraNet.Drain.DrainType drainType, bool iterateDimension, double inverseGradient, bool iterateInverseGradient, double overlandTime, ARIValues ariValue, bool userDefinedRI, double rainfallIntensity, bool reverseLabeling, double PreviousConcentrationTime)
        {
            var nFrom = proj.Nodes.Record.Find(n => n.Mark == fromNode);
            var nTo = proj.Nodes.Record.Find(n => n.Mark == toNode);
            if (nFrom == null || nTo == null) return null;

            // The polyline runs from the fromNode position through the intermediate points in
            // order to the toNode position; two intermediate points give four points and three
            // segments.
            var points = new List<PointD>();
            points.Add(nFrom.Position);
            points.AddRange(intermediatePoints);
            points.Add(nTo.Position);

            var lns = new List<LineD>();
            double length = 0;
            // Builds one LineD per consecutive pair, so lns[i] joins points[i] and points[i+1].
            for (int i = 0; i < points.Count - 1; i++)
            {
                var startPt = points[i];
                var endPt = points[i + 1];
                lns.Add(new LineD(startPt, endPt));
                length += lns[i].Length;
            }

            if (Drain.IsPipeSelfCrossing(lns))
            {
                MessageBox.Show("The drain can't be added because it is self crosing.");
                return null;
            }

            // Runs before the new drain is appended to Record, so its segments are compared only
            // with drains that already exist.
            if (LineCrossWithOtherDrains(lns))
            {
                MessageBox.Show("The drain can't be added because it is crosing with other drain.");
                return null;
            }
            // The mark is generated from the current drain marks only, not from node marks.
            var m = Mark.GenerateNew(Record.Select(p => p.Mark).ToList());

            Drain d = new Drain(proj, m, fromNode, toNode, startIL, iterateStartIL, endIL, iterateEndIL, intermediatePoints, drainType, iterateDimension, inverseGradient, iterateInverseGradient, overlandTime, ariValue, userDefinedRI, rainfallIntensity, reverseLabeling, PreviousConcentrationTime);
            Record.Add(d);

            proj.SetUndoPoint("Add drain");
            return d;
        }

        /// <summary>
        /// Copies a drain as one straight segment parallel to the reference drain's first segment,
        /// passing through pos. The two new end nodes take the ground level and depth below invert
        /// of the reference drain's end nodes, and the new drain copies the reference drain's
        /// settings and dimensions. BatchUpdate is set for the whole operation and cleared on every
        /// return path. Each failure removes the nodes already created by this call.
        /// </summary>
        public Drain Add(Drain referenceDrain, PointD pos)
        {
            proj.BatchUpdate = true;
            var nFrom = proj.Nodes.Record.Find(n => n.Mark == referenceDrain.FromNode);
            var nTo = proj.Nodes.Record.Find(n => n.Mark == referenceDrain.ToNode);

            // Only the first segment is used, and the copy is created with an empty intermediate
            // point list, so any bends in the reference drain are not carried over.
            var referenceLine = referenceDrain.Lines[0];
            var newLine = referenceLine.ParallelLine(pos);
            var newNode1 = proj.Nodes.Add(newLine.StartPoint, nFrom.GroundLevel, nFrom.DepthBelowInvert);
            if (newNode1 == null)
            {
                proj.BatchUpdate = false;
                return null;
            }

            var newNode2 = proj.Nodes.Add(newLine.EndPoint, nTo.GroundLevel, nTo.DepthBelowInvert);
            if (newNode2 == null)
            {
                proj.Nodes.Remove(newNode1);
                proj.BatchUpdate = false;
                return null;
            }

            // Goes through the full Add, so the crossing checks apply to the copy.
            // PreviousConcentrationTime starts as NaN, the same value Compute gives a drain with
            // no upstream drain.
            var d = proj.Drains.Add(newNode1.Mark, newNode2.Mark, referenceDrain.StartInvertLevel,
                referenceDrain.IterateStartIL, referenceDrain.EndInvertLevel, referenceDrain.IterateEndIL,
                new List<PointD>(), referenceDrain.DrainType, referenceDrain.IterateDimension,
                referenceDrain.InverseGradient, referenceDrain.IterateInverseGradient, referenceDrain.OverlandTime,
                referenceDrain.ARI, referenceDrain.UserDefinedRI, referenceDrain.RainfallIntensity, referenceDrain.ReverseLabeling, double.NaN);

            if (d == null)
            {
                proj.Nodes.Remove(newNode2);
                proj.Nodes.Remove(newNode1);
                proj.BatchUpdate = false;
                return null;
            }
            // Dimensions are set after Add because that overload takes no dimension argument.
            d.drainDimensions = referenceDrain.drainDimensions;

            // If the user confirms, the reference drain is removed. Each of its end nodes is then
            // removed as well when no remaining drain starts or ends at it.
            if (MessageBox.Show("Delete original drain?", "Delete", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) ==
                DialogResult.Yes)
            {
                proj.Drains.Remove(referenceDrain);

                var loNode1 = proj.Drains.Record.Exists(p => p.FromNode == referenceDrain.FromNode ||
                                                    p.ToNode == referenceDrain.FromNode);
                if (!loNode1)
                {
                    proj.Nodes.Remove(nFrom);
                }

                var loNode2 = proj.Drains.Record.Exists(p => p.FromNode == referenceDrain.ToNode ||
                                                             p.ToNode == referenceDrain.ToNode);
                if (!loNode2)
                {
                    proj.Nodes.Remove(nTo);
                }

            }

            proj.BatchUpdate = false;
            return d;
        }

        /// <summary>
        /// Catchments attached to the drain's mark are removed first, then the drain itself. The
        /// undo point is set even when the drain was not in Record.
        /// </summary>
        public void Remove(Drain drain)
        {
            proj.Catchments.Record.RemoveAll(c => c.Drain == drain.Mark);
            Record.Remove(drain);
            proj.SetUndoPoint("Delete drain");
        }

        /// <summary>
        /// Walks the list backwards and skips entries not in Record, so duplicates and foreign
        /// drains are ignored. A single undo point is set, and only when at least one drain was
        /// removed.
        /// </summary>
        public void Remove(List<Drain> ds)
        {
            bool rmved = false;
            for (int i = ds.Count - 1; i >= 0; i--)
            {
                if (Record.Contains(ds[i]))
                {
                    proj.Catchments.Record.RemoveAll(c => c.Drain == ds[i].Mark);

                    Record.Remove(ds[i]);
                    rmved = true;
                }
            }

            if (rmved && proj != null)
                proj.SetUndoPoint("Remove drains");
        }

        /// <summary>
        /// update previous concentration time 
        /// </summary>
        public void Compute()
        {
            // Each drain gets the largest RawConcentrationTime among drains ending at its
            // FromNode, or NaN when there are none. The recursion in getMaxLengthInterval also
            // writes PreviousConcentrationTime on upstream drains along the way.
            foreach (var drain in Record)
            {
                drain.PreviousConcentrationTime = GetPreviousConcentrationTime(drain);
            }
        }

        /// <summary>
        /// Returns NaN for a drain with no upstream drain; otherwise it delegates to
        /// getMaxLengthInterval using the drain's FromNode.
        /// </summary>
        private double GetPreviousConcentrationTime(Drain drain)
        {
            double previousTc = double.NaN;
            var prevDrain = Record.Find(x => x.ToNode == drain.FromNode);
            if (prevDrain != null)
            {
                previousTc = getMaxLengthInterval(drain.FromNode);
            }
            return previousTc;
        }

        /// <summary>
        /// Returns the maximum RawConcentrationTime over drains whose ToNode is endNode, or NaN
        /// when none match. Example: drains A and B both end at node N with raw times 5 and 8, so a
        /// drain starting at N gets 8. Raw times are compared directly and are not summed along the
        /// path.
        /// </summary>
        private double getMaxLengthInterval(string endNode)
        {
            var lengthRecords = new List<double>();

            //get the matching endNode with last drainNode
            var drains = Record.Where(x => x.ToNode == endNode);

            if (drains != null)
            {
                foreach (var drain in drains)
                {
                    // check the drain is prev drain for other 
                    var otherDrain = Record.Find(x => x.ToNode == drain.FromNode);
                    // Both branches add the same raw time. The first branch also recurses so that
                    // the upstream drain's own PreviousConcentrationTime is refreshed.
                    if (otherDrain != null) // if there other previous drain for fromNode exist
                    {
                        drain.PreviousConcentrationTime = getMaxLengthInterval(drain.FromNode);
                        lengthRecords.Add(drain.RawConcentrationTime);
                    }
                    else
                    {
                        lengthRecords.Add(drain.RawConcentrationTime);
                    }
                }

                // find maxLength from the list
                if (lengthRecords.Count > 0)
                {
                    var maxTc_ofPrevDrain = lengthRecords.Max();
                    return maxTc_ofPrevDrain;
                }
            }
            return double.NaN;
        }

        /// <summary>
        /// Returns true when any candidate segment crosses or overlaps a segment of any project
        /// drain. An intersection exactly at the candidate segment's start or end point is allowed,
        /// so a new drain may meet existing drains at its own vertices, such as a shared node.
        /// </summary>
        public bool LineCrossWithOtherDrains(List<LineD> lns)
        {
            for (int i = 0; i < proj.Drains.Count; i++)
            {
                PointD pt = PointD.Empty;
                var otherDrainLines = proj.Drains.Record[i].Lines;
                for (int j = 0; j < otherDrainLines.Count; j++)
                    for (int k = 0; k < lns.Count; k++)
                    {
                        var l = otherDrainLines[j];
                        var l2 = lns[k];
                        if (l.Intersect(l2, out pt))
                        {
                            if (pt != l2.StartPoint && pt != l2.EndPoint)
                                return true;
                        }
                        else if (l.IsLineOverlap(l2))
                        {
                            return true;
                        }
                    }
            }
            return false;
        }

        /// <summary>
        /// Applies the same test as LineCrossWithOtherDrains to every ordered pair of distinct
        /// drains already in Record. Each pair is checked in both directions, and an intersection
        /// is allowed only at the second drain's segment endpoints.
        /// </summary>
        public bool IsPipeCrossingEachOther()
        {
            PointD pt = PointD.Empty;
            for (int i = 0; i < proj.Drains.Count; i++)
            {
                var lines1 = proj.Drains.Record[i].Lines;
                for (int j = 0; j < proj.Drains.Count; j++)
                {
                    if(i != j)
                    {
                        var lines2 = proj.Drains.Record[j].Lines;
                        for (int l = 0; l < lines1.Count; l++)
                        {
                            for (int m = 0; m < lines2.Count; m++)
                            {
                                var l1 = lines1[l];
                                var l2 = lines2[m];
                                if (l1.Intersect(l2, out pt))
                                {
                                    if (pt != l2.StartPoint && pt != l2.EndPoint)
                                        return true;
                                }
                                else if (l1.IsLineOverlap(l2))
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
        /// <summary>
        /// Joins two drains that meet end to start. The upstream drain is kept and extended to the
        /// downstream drain's ToNode, the downstream drain is removed, and catchments on either
        /// drain are moved to the kept drain's mark. Returns false and changes nothing when either
        /// drain is not in Record or they do not meet in either order. No undo point is set here.
        /// </summary>
        public bool MergeDrains(Drain drain1, Drain drain2)
        {
            if (!Record.Contains(drain1) || !Record.Contains(drain2))
                return false;

            Drain drainKeep = null;
            Drain drainDelete = null;
            if (drain1.ToNode == drain2.FromNode)
            {
                drainKeep = drain1;
                drainDelete = drain2;
            }
            else if (drain1.FromNode == drain2.ToNode)
            {
                drainKeep = drain2;
                drainDelete = drain1;
            }
            else return false;

            // This node is the junction, that is, the node at the kept drain's ToNode.
            var nodeAtFrom = proj.Nodes.Record.Find(n => n.Mark == drainKeep.ToNode);
            LineD line1 = new LineD(drainKeep.Lines.First().StartPoint, nodeAtFrom.Position);
            LineD line2 = new LineD(nodeAtFrom.Position, drainDelete.Lines.Last().EndPoint);
            // The junction becomes an intermediate point only when the line from the kept drain's
            // start to the junction is not parallel to the line from the junction to the removed
            // drain's end. Otherwise the merged drain passes straight through it.
            if (!line1.IsLineParallel(line2))
                drainKeep.IntermediatePoints.Add(nodeAtFrom.Position);

            drainKeep.IntermediatePoints.AddRange(drainDelete.IntermediatePoints);
            // The removed drain's points are appended after the junction, so the kept drain's
            // intermediate list stays in upstream-to-downstream order before its ToNode is moved.
            drainKeep.UpdateToNode(drainDelete.ToNode);
            Record.Remove(drainDelete);

            var rainfallCatchments = proj.Catchments.Record.FindAll(c => c.Drain == drainKeep.Mark || c.Drain == drainDelete.Mark);
            for (int i = 0; i < rainfallCatchments.Count; i++)
                rainfallCatchments[i].UpdateDrain(drainKeep.Mark);

            return true;
        }

        /// <summary>
        /// Deserialize1 must read exactly this layout: version, count, then each drain's own
        /// record.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            int version = 1;
            writer.Write(version);
            writer.Write(Record.Count);
            foreach (var r in Record)
                r.Serialize(writer);
        }

        /// <summary>
        /// Any version other than 1 throws SerializeVersionNotFound before anything is read into
        /// Record.
        /// </summary>
        public void Deserialize(BinaryReader reader)
        {
            int version = reader.ReadInt32();
            switch (version)
            {
                case 1:
                    Deserialize1(reader);
                    break;
                default:
                    throw new DALSARIO.Utilities.SerializeVersionNotFound(version);
            }
        }

        /// <summary>
        /// Record is cleared first, so loading replaces the list rather than appending to it. Each
        /// drain is created with this project before it reads its own data.
        /// </summary>
        void Deserialize1(BinaryReader reader)
        {
            int count = reader.ReadInt32();
            Record.Clear();
            for (int i = 0; i < count; i++)
            {
                Drain d = new Drain(proj);
                d.Deserialize(reader);
                Record.Add(d);
            }
        }
    }
}
