/*
 * Keeps a project's list of network nodes and applies the edits that must also touch pipes and
 * accessories. The graphical Add rejects points closer than the minimum spacing to an existing
 * node, may take the ground level from platform heights, generates a fresh mark and splits the
 * first pipe the point lies on, while the row-based Add and AddAt only append or insert. Removal
 * cascades to connected pipes and their accessories, and each successful edit ends with an undo
 * point on the shared Project. The collection is written as a version number, a count and each
 * node in list order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DALSARIO.Utilities.Interface;
using DALSARIO.Geometry;
using DALSARIO.Utilities.Helper;
using System.Windows.Forms;

namespace DALSARIO.LoopWin.Data
{
    public class NodeProperties : IMESSerialize
    {
        /// <summary>
        /// Owning project, used for spacing limits, pipes, accessories and undo points; every node
        /// created here is given this same reference.
        /// </summary>
        private Project proj;

        public NodeProperties(Project proj)
        {
            this.proj = proj;
            Record = new List<NodeProperty>();
        }

        public List<NodeProperty> Record { get; set; }

        public int Count { get { return Record.Count; } }

        public void Clear()
        {
            Record.Clear();
        }

        public NodeProperty Add(PointD pt, double fix, double waterDemand, double groundLevel, double tankWaterLevel, bool isFixHead, double nodeHead, bool hasAdditionalFixHead, double additionalNodeHead, bool hydrant)
        {
            // Treats the ground level as not user defined, so under MiTS it may be replaced by a
            // platform height.
            return Add(pt, fix, waterDemand, groundLevel, false, tankWaterLevel, isFixHead, nodeHead, hasAdditionalFixHead, additionalNodeHead, hydrant);
        }

        public NodeProperty Add(PointD pt, double fix, double waterDemand, double groundLevel, bool userDefinedGL, double tankWaterLevel, bool isFixHead, double nodeHead, bool hasAdditionalFixHead, double additionalNodeHead, bool hydrant)
        {
            foreach (NodeProperty np in proj.Nodes.Record)
            {
                PointD position = np.Position;
                // The spacing limit is multiplied by 1000 before it is compared with the point
                // distance, so a limit of 0.5 rejects any point within 500 of an existing node.
                // The check runs before any change, so a rejected point leaves the project
                // untouched and the caller gets null.
                if(position.Distance(pt) < proj.Parameter.LoopWinInputLimit.MinNodeSpacing * 1000)
                {
                    MessageBox.Show("Node is too near to node " + np.Mark);
                    return null;
                }
            }
            if(Project.IsMiTS && !userDefinedGL)
            {
                //get the height from platform
                if (Project.GetHeightFromPlatforms(proj, pt, out double z))
                {
                    groundLevel = z;
                }
            }
            PipeProperty pipeToBreak = null;
            // The same tolerance of 1 is used for the hit test and for the break, so the pipe is
            // split where it was matched.
            double bufferInUnit = 1;
            // Only the first pipe within tolerance is split, even if the point lies on several.
            foreach (PipeProperty pipe in proj.Pipes.Record)
            {
                if(pipe.IsPointOnPipe(pt, bufferInUnit))
                {
                    pipeToBreak = pipe;
                    break;
                }
            }

            // The mark is generated from the marks already in the list, so it is distinct from
            // every existing node.
            string newMark = DALSARIO.Utilities.Helper.Mark.GenerateNew(Record.Select(np=>np.Mark).ToList());
            NodeProperty nodeProperty = new NodeProperty(proj, newMark, fix, 0, groundLevel, userDefinedGL, tankWaterLevel, isFixHead, nodeHead, hasAdditionalFixHead, additionalNodeHead, hydrant, pt.X, pt.Y);
            Record.Add(nodeProperty);
            // Splitting happens only when a pipe was hit, and only after the new node is already
            // in Record.
            pipeToBreak?.BreakAt(nodeProperty, bufferInUnit);
            proj.SetUndoPoint("Add node");
            return nodeProperty;
        }

        public NodeProperty Add(string mark, double waterDemand, double higherSupplyLevel, bool isFixHead, double nodeHead, bool hydrant)
        {
            // Row-based entry creates a node at (0,0) with zero ground level, with no spacing
            // check and no pipe splitting.
            NodeProperty nodeProperty = new NodeProperty(proj, mark, 0, 0, 0, false, 0, isFixHead, nodeHead, false, 0, hydrant, 0, 0 );
            nodeProperty.HigherSupplyLevel = higherSupplyLevel;
            Record.Add(nodeProperty);
            proj.SetUndoPoint("Add node");
            return nodeProperty;
        }

        public NodeProperty AddAt(int rowIndex, string mark, double waterDemand, double higherSupplyLevel, bool isFixHead, double nodeHead, bool hydrant)
        {
            NodeProperty nodeProperty = new NodeProperty(proj, mark, 0, 0, 0, false, 0, isFixHead, nodeHead, false, 0, hydrant, 0, 0);
            nodeProperty.HigherSupplyLevel = higherSupplyLevel;
            // List.Insert throws ArgumentOutOfRangeException when rowIndex is negative or greater
            // than Count.
            Record.Insert(rowIndex, nodeProperty);
            proj.SetUndoPoint("Add node");
            return nodeProperty;
        }

        public void Remove(NodeProperty nodeProperty)
        {
            string mark = nodeProperty.Mark;
            // Pipes and accessories are cascaded only for graphical input. Accessories are found
            // through pipe marks that are collected before those pipes are removed, so this order
            // is required.
            if (proj.IsGraphicalInput)
            {
                List<string> affectedPipes = proj.Pipes.Record.FindAll(p => p.FromNode == mark || p.ToNode == mark).Select(p => p.Mark).ToList();
                proj.Accessories.Record.RemoveAll(acc => affectedPipes.Contains(acc.PipeMark));
                proj.Pipes.Record.RemoveAll(p => p.FromNode == mark || p.ToNode == mark);
            }
            Record.Remove(nodeProperty);
            proj.SetUndoPoint("Delete node");
        }

        public void Remove(List<NodeProperty> ns)
        {
            bool delete = false;
            // Walks backwards. Record.Contains skips nodes that are not in this collection, and
            // also a node listed twice, because its second visit finds it already removed.
            for (int r = ns.Count-1; r>= 0; r--)
            {
                if (Record.Contains(ns[r]))
                {
                    string mark = ns[r].Mark;
                    List<PipeProperty> affectedPipes = proj.Pipes.Record.FindAll(p => p.FromNode == mark || p.ToNode == mark).ToList();
                    // A node that joins exactly two pipes is removed by merging them into one,
                    // which keeps the connection. If Merge returns false, the node falls through
                    // to full deletion along with its pipes.
                    if (affectedPipes.Count == 2 &&
                        proj.Pipes.Merge(affectedPipes[0], affectedPipes[1]))
                    {
                        Record.Remove(ns[r]);
                        delete = true;
                        continue;
                    }
                    // Accessories are matched here by pipe reference, while the single-node Remove
                    // matches them by pipe mark.
                    proj.Accessories.Record.RemoveAll(acc => affectedPipes.Contains(acc.Pipe));
                    proj.Pipes.Record.RemoveAll(p => p.FromNode == mark || p.ToNode == mark);
                    Record.Remove(ns[r]);
                    delete = true;
                }
            }
            // One undo point covers the whole batch, and none is set when nothing was removed.
            if (delete)
            {
                if (proj != null)
                {
                    proj.SetUndoPoint("Delete nodes");
                }
            }
        }

        public void Serialize(BinaryWriter writer)
        {
            int version = 1;
            writer.Write(version);
            writer.Write(Record.Count);
            foreach (NodeProperty pp in Record)
            {
                pp.Serialize(writer);
            }
        }

        /// <summary>
        /// Only version 1 is known; any other number reads nothing more and leaves Record
        /// unchanged.
        /// </summary>
        public void Deserialize(BinaryReader reader)
        {
            int version = reader.ReadInt32();
            switch (version)
            {
                case 1:
                    {
                        Deserialize1(reader);
                        break;
                    }
            }
        }

        private void Deserialize1(BinaryReader reader)
        {
            int count1 = reader.ReadInt32();
            // Existing nodes are discarded before loading, and each loaded node is bound to this
            // collection's project.
            Record.Clear();
            for (int i = 0; i < count1; i++)
            {
                NodeProperty pp = new NodeProperty(this.proj);
                pp.Deserialize(reader);
                Record.Add(pp);
            }
        }
    }
}
