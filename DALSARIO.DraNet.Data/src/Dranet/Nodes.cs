/*
 * Holds the project's nodes and enforces placement rules when a node is added. A new node must
 * keep a minimum spacing from every existing node, may take its ground level from platform heights
 * in MiTS mode, and splits a drain it lies on. Removing a node also removes the drains and
 * catchments that depend on it. Bulk removal first tries to merge the two drains of a node that
 * joins exactly two drains. Serialization writes the version, the count and then each node.
 */
using DALSARIO.Geometry;
using DALSARIO.Utilities.Helper;
using DALSARIO.Utilities.Interface;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace DALSARIO.Dranet.Data
{
    public class Nodes : IMESSerialize
    {
        public List<Node> Record { get; set; }
        Project proj;

        public Nodes(Project proj)
        {
            this.proj = proj;
            Record = new List<Node>();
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
        /// Ground level from this overload is not user defined, so in MiTS mode it may be replaced
        /// by a platform height.
        /// </summary>
        public Node Add(PointD pt, double groundLevel, double drop)
        {
            return Add(pt, groundLevel, false, drop);
        }

        public Node Add(PointD pt, double groundLevel, bool userDefinedGL, double drop)
        {
            foreach (var np in proj.Nodes.Record)
            {
                var pd = np.Position;
                // MinNodeSpacing is multiplied by 1000 before comparing it with plan distance. A
                // spacing of 0.5 therefore rejects any point closer than 500 to an existing node.
                if (pd.Distance(pt) < proj.Parameter.DraNetInputLimit.MinNodeSpacing * 1000)
                {
                    MessageBox.Show("Node is too near to node " + np.Mark);
                    return null;
                }
            }

            if(Project.IsMiTS && !userDefinedGL)
            {
                double elev;
                // When no platform height is found, the supplied ground level is kept, whereas
                // Node's setters fall back to 0.
                if (Project.GetHeightFromPlatforms(proj, pt, out elev, Project.HeightPreference.Lowest))
                {
                    groundLevel = elev;
                }

            }

            Drain selectedDrain = null;
            double tolerancedistance = 1;
            // Only the first drain whose path lies within 1 unit of the point is split. The split
            // happens after the node is in Record, so BreakAt receives a node the project already
            // holds.
            for (int i = 0; i < proj.Drains.Record.Count; i++)
            {
                var d = proj.Drains.Record[i];
                if (d.IsPointOnDrain(pt, tolerancedistance))
                {
                    selectedDrain = d;
                    break;
                }
            }
            string m = Mark.GenerateNew(Record.Select(np => np.Mark).ToList());
            Node n = new Node(proj, m, groundLevel, userDefinedGL, drop, pt.X, pt.Y);
            Record.Add(n);
            selectedDrain?.BreakAt(n, tolerancedistance);

            proj.SetUndoPoint("Add node");
            return n;
        }

        /// <summary>
        /// Removes every drain touching the node, then every catchment whose drain mark no longer
        /// exists, and finally the node itself.
        /// </summary>
        public void Remove(Node node)
        {
            string refMark = node.Mark;
            proj.Drains.Record.RemoveAll(d => d.FromNode == refMark || d.ToNode == refMark);
            proj.Catchments.Record.RemoveAll(c => !proj.Drains.Record.Select(d => d.Mark).Contains(c.Drain));

            Record.Remove(node);
            proj.SetUndoPoint("Delete node");
        }

        public void Remove(List<Node> ns)
        {
            bool rmved = false;
            for (int i = ns.Count - 1; i >= 0; i--)
            {
                if (Record.Contains(ns[i]))
                {
                    string refMark = ns[i].Mark;
                    var connectedDrains = proj.Drains.Record.FindAll(d => d.FromNode == refMark || d.ToNode == refMark);
                    // A node with exactly two drains that meet end to start is dissolved into one
                    // merged drain. Otherwise, or if the merge fails, its drains and any orphaned
                    // catchments are removed as in the single Remove.
                    if (connectedDrains.Count != 2 || !proj.Drains.MergeDrains(connectedDrains[0], connectedDrains[1]))
                    {
                        proj.Drains.Record.RemoveAll(d => d.FromNode == refMark || d.ToNode == refMark);
                        proj.Catchments.Record.RemoveAll(c => !proj.Drains.Record.Select(d => d.Mark).Contains(c.Drain));

                    }
                    Record.Remove(ns[i]);
                    rmved = true;
                }
            }
            if (rmved && proj != null)
                proj.SetUndoPoint("Delete nodes");
        }

        public void Serialize(BinaryWriter writer)
        {
            int version = 1;
            writer.Write(version);
            writer.Write(Record.Count);
            foreach (var r in Record)
                r.Serialize(writer);
        }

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
        /// Record is cleared first, so loading replaces the list. Each node reads its own versioned
        /// record in turn.
        /// </summary>
        void Deserialize1(BinaryReader reader)
        {
            int count = reader.ReadInt32();
            Record.Clear();
            for (int i = 0; i < count; i++)
            {
                Node n = new Node(proj);
                n.Deserialize(reader);
                Record.Add(n);
            }
        }
    }
}
