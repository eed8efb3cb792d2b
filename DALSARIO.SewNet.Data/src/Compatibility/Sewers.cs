/*
 * Keeps the project's list of sewers and handles adding, removing, crossing checks and binary
 * persistence of that list. The node-mark Add looks up both end nodes and rejects a line that
 * crosses or overlaps an existing sewer. It replaces an unknown pipe type with the first
 * configured one, gives the sewer a new mark and records an undo point. The parallel-copy Add
 * creates two offset nodes and passes them to that Add through proj.Sewers, removing the nodes
 * again if any step fails, all inside a BatchUpdate window. Serialization writes a version, a
 * count and each sewer in list order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DALSARIO.DataSharing;
using DALSARIO.Geometry;
using DALSARIO.Parameters.SewNet;
using DALSARIO.Utilities.Helper;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.SewNet.Data.Compatibility
{
    public class Sewers : IMESSerialize
    {
        #region Member variables

        /// <summary>
        /// Owning project: it supplies the nodes, pipe type parameters and undo points, and its
        /// Sewers collection is what the crossing checks scan.
        /// </summary>
        readonly Project proj;

        #endregion

        #region Constructor

        public Sewers(Project proj)
        {
            this.proj = proj;
            Record = new List<Sewer>();
        }

        #endregion

        #region Methods

        #region Properties

        /// <summary>
        /// Settable, so the whole list can be replaced; Count reads whatever list is current.
        /// </summary>
        public List<Sewer> Record { get; set; }

        public int Count => Record.Count;

        #endregion

        #region Add or Remove

        public void Clear()
        {
            Record.Clear();
        }

        /// <summary>
        /// Add new sewer in the system.
        /// </summary>
        /// <returns>Sewer added</returns>
        public Sewer Add(string fromNode, string toNode, double startIL, bool iterateSIL, double endIL,
            bool iterateEIL, double pe, List<PEInput> peInputs, string pipeType, double diameter,
            bool iterateDiameter, double inverseGradient,
            bool iterateInverseGradient, bool reverseLabeling)
        {
            // Nodes are matched by Mark, first match wins; if either mark is unknown the method
            // returns null without a message.
            Node fn = proj.Nodes.Record.Find(n => n.Mark == fromNode);
            Node tn = proj.Nodes.Record.Find(n => n.Mark == toNode);
            if (fn == null || tn == null) return null;

            var line = new LineD(fn.Position, tn.Position);
            // An intersection at an end of the new line is allowed, so a sewer may start at a node
            // where another sewer ends.
            if (LineCrossWithOtherSewers(line))
            {
                MessageBox.Show("The sewer can't be added because it is crosing with other sewer.");
                return null;
            }

            // A pipe type not among the configured types is replaced by the first configured type.
            var types = proj.Parameter.SewNetPipeTypes.PipesList.Select(p => p.Type).ToList();
            if (!types.Contains(pipeType)) pipeType = proj == null
                    ? ""
                    : proj.Parameter.SewNetPipeTypes.PipesList[0].Type;

            // The new mark is generated from the marks already in use by the existing sewers.
            string newMark = Mark.GenerateNew(Record.Select(p => p.Mark)
                .ToList());
            // Each PE input gets this project reference before the sewer is built; peInputs must
            // not be null, or the foreach throws.
            foreach (var peInput in peInputs)
                peInput.SetProjRef(proj);
            var ns = new Sewer(proj, newMark, fromNode, toNode, startIL, iterateSIL, endIL, iterateEIL, pe, peInputs,
                pipeType, diameter, iterateDiameter, inverseGradient, iterateInverseGradient, reverseLabeling);
            Record.Add(ns);
            // The undo point is recorded only after the sewer is in Record, so it includes the new
            // sewer.
            proj.SetUndoPoint("Add sewer");

            return ns;
        }

        /// <summary>
        /// Add new sewer in the project
        /// </summary>
        public Sewer Add(Sewer referenceSewer, PointD pos)
        {
            // BatchUpdate stays true for every node and sewer change below; each return path sets
            // it back to false.
            proj.BatchUpdate = true;
            var oriNode = proj.Nodes.Record.Find(n => n.Mark == referenceSewer.FromNode);
            var tarNode = proj.Nodes.Record.Find(n => n.Mark == referenceSewer.ToNode);
            // The copy runs parallel to the reference sewer through pos; its two end points become
            // new nodes with the ground levels of the original end nodes.
            var ln = referenceSewer.Line.ParallelLine(pos);
            var newNode1 = proj.Nodes.Add(ln.StartPoint, oriNode.GroundLevel);
            if (newNode1 == null)
            {
                proj.BatchUpdate = false;
                return null;
            }

            var newNode2 = proj.Nodes.Add(ln.EndPoint, tarNode.GroundLevel);
            if (newNode2 == null)
            {
                // Rolls back the first node so a failed copy leaves no stray node.
                proj.Nodes.Remove(newNode1);
                proj.BatchUpdate = false;
                return null;
            }

            // Going through the other Add applies its crossing check, pipe type fallback and undo
            // point; the reference sewer's PEInputs list is passed as it is.
            var ns = proj.Sewers.Add(newNode1.Mark, newNode2.Mark, referenceSewer.StartInvertLevel, referenceSewer.IterateStartIL,
                referenceSewer.EndInvertLevel, referenceSewer.IterateEndIL, referenceSewer.PE, referenceSewer.PEInputs,
                referenceSewer.PipeType, referenceSewer.Diameter,
                referenceSewer.IterateDiameter, referenceSewer.InverseGradient,
                referenceSewer.IterateInverseGradient, referenceSewer.ReverseLabeling);
            if (ns == null)
            {
                // Both new nodes are removed when the sewer is rejected, for example because the
                // copy crosses another sewer.
                proj.Nodes.Remove(newNode2);
                proj.Nodes.Remove(newNode1);
                proj.BatchUpdate = false;
                return null;
            }

            // On Yes the original sewer is removed, then each of its end nodes is removed only if
            // no remaining sewer starts or ends there.
            if (MessageBox.Show("Delete original sewer?", "Delete", MessageBoxButtons.YesNo,
                MessageBoxIcon.Warning) == DialogResult.Yes)
            {
                proj.Sewers.Remove(referenceSewer);
                if (!proj.Sewers.Record.Exists(d => d.FromNode == referenceSewer.FromNode ||
                    d.ToNode == referenceSewer.FromNode))
                {
                    proj.Nodes.Remove(oriNode);
                }

                if (!proj.Sewers.Record.Exists(d => d.FromNode == referenceSewer.ToNode ||
                    d.ToNode == referenceSewer.ToNode))
                {
                    proj.Nodes.Remove(tarNode);
                }
            }

            proj.BatchUpdate = false;

            return ns;
        }

        /// <summary>
        /// Remove sewer from the system.
        /// </summary>
        public void Remove(Sewer sewer)
        {
            // Removes the first matching entry; an undo point is recorded even when the sewer was
            // not in the list.
            Record.Remove(sewer);
            proj.SetUndoPoint("Delete sewer");
        }

        public void Remove(List<Sewer> ss)
        {
            var dirtyDetected = false;
            // Walks backwards and removes only sewers that are actually present, so an undo point
            // is recorded only if something changed.
            for (var i = ss.Count - 1; i >= 0; i--)
            {
                if (Record.Contains(ss[i]))
                {
                    Record.Remove(ss[i]);
                    dirtyDetected = true;
                }
            }

            if (dirtyDetected && proj != null) // dirty the project when something is removed
                proj.SetUndoPoint("Remove sewers");
        }

        #endregion

        #region Line and Geometry check

        /// <summary>
        /// True if the line meets any existing sewer at a point other than its own two ends, or
        /// overlaps one; the endpoint exemption uses the ends of ln, not of the existing sewer.
        /// </summary>
        public bool LineCrossWithOtherSewers(LineD ln)
        {
            for (var i = 0; i < proj.Sewers.Count; i++)
            {
                var crossPoint = PointD.Empty;
                if ((proj.Sewers.Record[i].Line.Intersect(ln, out crossPoint) && crossPoint != ln.StartPoint &&
                    crossPoint != ln.EndPoint) || proj.Sewers.Record[i].Line.IsLineOverlap(ln))
                {
                    return true;
                }
            }

            return false;
        }

        public bool IsSewerCrossingEachOther()
        {
            var crossPoint = PointD.Empty;
            // Each ordered pair is tested and the endpoint exemption uses the second line, so a
            // shared end node passes, while a point that is an end of only one sewer, such as a
            // T-junction, counts as a crossing.
            for (var i = 0; i < proj.Sewers.Count; i++)
                for (var j = 0; j < proj.Sewers.Count; j++)
                {
                    if (i == j) continue;
                    var ln1 = proj.Sewers.Record[i].Line;
                    var ln2 = proj.Sewers.Record[j].Line;
                    if (ln1.Intersect(ln2, out crossPoint) && crossPoint != ln2.StartPoint && crossPoint != ln2.EndPoint ||
                    ln1.IsLineOverlap(ln2))
                        return true;
                }

            return false;
        }
        #endregion

        #region Serialize and Deserialize

        public void Serialize(BinaryWriter writer)
        {
            // Version 1 layout: count, then each sewer's own record; Deserialize1 reads it back in
            // the same order.
            var version = 1;
            writer.Write(version);

            writer.Write(Record.Count);
            foreach (var sewer in Record) sewer.Serialize(writer);
        }

        public void Deserialize(BinaryReader reader)
        {
            var version = reader.ReadInt32();
            // An unknown version reads nothing further and leaves Record unchanged.
            switch (version)
            {
                case 1:
                    Deserialize1(reader);
                    break;
            }
        }

        void Deserialize1(BinaryReader reader)
        {
            int count = reader.ReadInt32();
            // The list is cleared first, so loading replaces rather than appends.
            Record.Clear();
            for (var i = 0; i < count; i++)
            {
                var s = new Sewer(proj);
                s.Deserialize(reader);
                Record.Add(s);
            }
        }

        #endregion

        #endregion
    }
}
