using System;
using System.Collections.Generic;
using System.Linq;

using System.IO;
using DALSARIO.Geometry;
using DALSARIO.Utilities.Interface;
using DALSARIO.EW3D.Data;
using System.Windows.Forms;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Helper;




namespace DALSARIO.EW3D.Data
{
    /// <summary>
    /// boundaries class is a Boundary list 
    /// </summary>
    public class Boundaries : IMESSerialize, IMESCopy, IMESCopy<IMESSerialize>
    {
        private Project proj;

        /// <summary>
        /// construct, initialize all data
        /// </summary>
        public Boundaries(Project proj)
        {
            this.proj = proj;
            this.List = new List<Boundary>();
        }



        /// <summary>
        /// add a new boundary to this boundaries
        /// </summary>
        /// <param name="pts">the points of this new boundary</param>
        /// <param name="desiredCutFill">the cutfill goal of new boundary</param>
        /// <param name="topsoilDepth">the topsoil depth of new boundary</param>
        /// <returns>is operate success</returns>
        public bool Add(List<PointD> pts, double desiredCutFill, double topsoilDepth)
        {
            // Marks of all existing zones are gathered so the generated mark does not repeat one
            // already in use.
            var markList = this.List.Select(b => { return b.Mark; }).ToList();
            // The first zone is always named "Zone 1"; later names come from the existing marks,
            // so removing zones can let a name be reused.
            var mark = List.Count == 0 ? "Zone 1" : Mark.GenerateNew(markList);
            // The point list is copied so later edits to the caller's list do not move the new
            // zone's corners.
            return Add(new Boundary(this.proj, mark, new List<PointD>(pts), desiredCutFill, topsoilDepth));
        }

        /// <summary>
        /// add a new boundary to this boundaries
        /// </summary>
        /// <param name="b">a new boundary</param>
        /// <returns>is operate success</returns>
        public bool Add(Boundary b)
        {
            // A self-intersecting outline is rejected with a message box and nothing is added, so
            // no undo point is set.
            if (b.Poly.IsSelfIntersect())
            {
                MessageBox.Show("Boundary cannot self intersect!");
                return false;
            }

            this.List.Add(b);
            this.proj?.SetUndoPoint("Add boundary");
            return true;
        }



        /// <summary>
        /// remove some boundaries
        /// </summary>
        /// <param name="bs">the boundaries to remove</param>
        public void Remove(List<Boundary> bs)
        {
            bool isSet = false;
            // Walks the list backwards, and only an actual removal counts, so a list of boundaries
            // not present sets no undo point.
            for (int i = bs.Count - 1; i >= 0; i--)
            {
                if (this.List.Contains(bs[i]))
                {
                    this.List.Remove(bs[i]);
                    isSet = true;
                }
            }


            // One undo point for the whole batch, so a single undo restores every boundary removed
            // here.
            if (isSet && this.proj != null)
            {
                this.proj.SetUndoPoint("Remove boundaries");
            }


        }

        /// <summary>
        /// remove a boundary
        /// </summary>
        /// <param name="b">the boundary to remove</param>
        public void Remove(Boundary b)
        {
            if (this.List.Contains(b))
            {
                this.List.Remove(b);
                this.proj?.SetUndoPoint("Remove boundary");
            }
        }



        #region methods



        #endregion

        #region properties

        /// <summary>
        /// a list of the boundary in this boundaries
        /// </summary>
        public List<Boundary> List { get; set; }

        /// <summary>
        /// get the boundary at the given index
        /// </summary>
        public Boundary this[int index]
        {
            get { return this.List[index]; }
        }

        /// <summary>
        /// get count of the boundary in this boundaries
        /// </summary>
        public int Count
        {
            get { return this.List.Count; }
        }

        #endregion


        #region IMESSerialize

        /// <summary>
        /// serialize this boundaries to the binaryWriter
        /// </summary>
        /// <param name="writer">the binaryWriter help to serialize</param>
        public void Serialize(BinaryWriter writer)
        {
            int serVersion = 1;
            writer.Write(serVersion);
            writer.Write(Count);
            for (int i = 0; i < Count; i++)
            {
                this.List[i].Serialize(writer);
            }

        }

        /// <summary>
        /// deserialize a boundaries from the binaryReader
        /// </summary>
        /// <param name="reader">the binaryReader help to deserialize</param>
        public void Deserialize(BinaryReader reader)
        {
            int serVersion = reader.ReadInt32();
            if (serVersion == 1)
                Deserialize1(reader);
        }



        /// <summary>
        /// deserialize a boundaries version 1
        /// </summary>
        /// <param name="reader">the binaryReader help to deserialize</param>
        private void Deserialize1(BinaryReader reader)
        {
            int listCount = reader.ReadInt32();
            // Existing zones are dropped before reading, so loading replaces the list rather than
            // appending to it.
            this.List.Clear();
            for (int i = 0; i < listCount; i++)
            {
                Boundary b = new Boundary(this.proj);
                b.Deserialize(reader);
                // Zones saved before marks were stored come back with an empty mark and get a name
                // from their position, e.g. the third one read becomes "Zone 3".
                if (b.Mark == string.Empty)
                {
                    // Goes through PrivatelySetMark rather than Mark so that loading does not set
                    // undo points.
                    b.PrivatelySetMark("Zone " + (i + 1));
                }
                this.List.Add(b);
            }
        }

        #endregion

        #region copy

        /// <summary>
        /// Copy to target object
        /// </summary>
        /// <param name="target">a target object to copy to</param>
        public void CopyTo(IMESSerialize target)
        {
            Copy.CopyObject<IMESSerialize>(this, target);
        }

        /// <summary>
        /// Copy from source object
        /// </summary>
        /// <param name="source">a source object to copy from</param>
        public void CopyFrom(IMESSerialize source)
        {
            Copy.CopyObject<IMESSerialize>(source, this);
        }

        #endregion






        /// <summary>
        /// import boundaries to this project
        /// </summary>
        /// <param name="boundaries">boundaries to import</param>
        public void Import(List<Boundary> boundaries)
        {
            bool isUpdate = false;
            for (int i = 0; i < boundaries.Count; i++)
            {

                // Each imported boundary is repointed at this project before being added, so its
                // later edits set undo points here.
                boundaries[i].ProjectRef = this.proj;
                // Every boundary passes through Add, which can refuse a self-intersecting one and
                // sets an undo point for each accepted boundary as well as the one below.
                this.proj.DesignBoundaries.Add(boundaries[i]);
                isUpdate = true;
            }

            if (isUpdate && this.proj != null)
            {
                // Set even if Add refused every boundary, because isUpdate only tracks that the
                // input list was non-empty.
                this.proj.SetUndoPoint("Update boundaries");

            }


        }
    }
}
