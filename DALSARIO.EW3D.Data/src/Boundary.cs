using System;
using System.Collections.Generic;
using System.Linq;

using System.IO;
using DALSARIO.Geometry;
using DALSARIO.Utilities.Interface;
using DALSARIO.EW3D.Data;
using System.Windows.Forms;

namespace DALSARIO.EW3D.Data
{
    /// <summary>
    /// boundary class is to store the shape polygon for the cut/fill gradeIList 
    /// </summary>
    public class Boundary : IMESSerialize, IMESCopy, IMESCopy<IMESSerialize>
    {
        private string mark;
        private double desiredCutFill;
        private double topSoilDepth;

        /// <summary>
        /// contructor
        /// </summary>
        /// <param name="proj"></param>
        public Boundary(Project proj)
        {
            this.ProjectRef = proj;
            this.mark = string.Empty;
            this.Points = new List<PointD>();
            this.desiredCutFill = 0;
            this.topSoilDepth = 0;
        }

        /// <summary>
        /// contructor with project
        /// </summary>
        /// <param name="proj">project contination this Boundary</param>
        public Boundary(Project proj, string mark, List<PointD> pts, double desiredCutFill, double topsoilDepth)
        {
            this.ProjectRef = proj;
            this.mark = mark;
            // The list is kept by reference; Boundaries.Add passes a fresh copy for this reason.
            this.Points = pts;
            this.desiredCutFill = desiredCutFill;
            this.topSoilDepth = topsoilDepth;
        }

        /// <summary>
        /// private update mark 
        /// </summary>
        /// <param name="mark">the boundary mark</param>
        public void PrivatelySetMark(string mark)
        {
            // Bypasses the Mark setter, so no undo point is set and an empty or blank mark is
            // accepted.
            this.mark = mark;
        }

        /// <summary>
        /// remove the point in the boundary
        /// </summary>
        /// <param name="pt">the point to remove</param>
        public bool RemoveVertex(PointD pt)
        {
            // A zone must keep at least three corners, so removal is refused at three or fewer and
            // reports failure.
            if (Points.Count > 3)
            {
                for (int i = 0; i < Points.Count; i++)
                {
                    // The match uses PointD equality, so the caller must pass the stored corner
                    // rather than a nearby point.
                    if (Points[i] == pt)
                    {
                        Points.RemoveAt(i);
                        this.ProjectRef?.SetUndoPoint("Remove vertex");
                        return true;
                    }
                }
            }
            MessageBox.Show("Remove vertex fail!");

            return false;
        }

        /// <summary>
        /// add a new corner to the boundary
        /// </summary>
        /// <param name="pt">the point to add</param>
        /// <returns>is operate success</returns>
        public bool AddVertex(PointD pt)
        {
            for (int i = 0; i < Points.Count; i++)
            {
                // The modulo wraps the last corner back to the first, so the closing side of the
                // outline is tested too.
                LineD li = new LineD(Points[i], Points[(i + 1) % Points.Count]);
                if (li.IsPointOnLine(pt, 0.01))
                {
                    double dis = 1.0;
                    // A point within 1.0 of either end of the side is refused, which stops
                    // near-duplicate corners; the tolerance for lying on the side is 0.01.
                    if (pt.Distance(li.StartPoint) > dis && pt.Distance(li.EndPoint) > dis)
                    {
                        // Inserting after index i puts the new corner between the two ends of the
                        // side it lies on, which keeps the outline order.
                        Points.Insert(i + 1, pt);
                        this.ProjectRef?.SetUndoPoint("Add vertex");
                        return true;
                    }
                }
            }
            MessageBox.Show("Add vertex fail!");
            return false;
        }

        /// <summary>
        /// update a point to new location
        /// </summary>
        /// <param name="oldPt">old point to change</param>
        /// <param name="newPt">new point location</param>
        /// <returns>is operate success</returns>
        public bool UpdatePoint(PointD oldPt, PointD newPt)
        {
            for (int i = 0; i < Points.Count; i++)
            {
                // Coordinates are compared exactly, so the old point must be the stored value, and
                // only the first matching corner moves.
                if (Points[i].X == oldPt.X)
                {
                    if (Points[i].Y == oldPt.Y)
                    {
                        Points[i] = new PointD(newPt.X, newPt.Y);
                        this.ProjectRef?.SetUndoPoint("Move corner");
                        return true;
                    }
                }
            }
            return false;
        }


        #region methods






        #endregion

        #region properties

        /// <summary>
        /// mark of this Boundary
        /// </summary>
        public string Mark
        {
            get { return this.mark; }
            set
            {
                // Blank or whitespace-only marks are ignored, so a zone never gets an empty name
                // through this setter; a null value would throw on Trim.
                if (this.mark != value && value.Trim() != string.Empty)
                {
                    this.mark = value;
                    this.ProjectRef?.SetUndoPoint("Update boundary mark");
                }
            }
        }

        /// <summary>
        /// desired cutfill of this Boundary
        /// </summary>
        public double DesiredCutFill
        {
            get { return this.desiredCutFill; }
            set
            {
                if (this.desiredCutFill != value)
                {
                    // Stored to three decimals, e.g. 1.23456 becomes 1.235. The change test uses
                    // the raw value, so setting 1.23456 again still sets another undo point.
                    this.desiredCutFill = Math.Round(value, 3);
                    this.ProjectRef?.SetUndoPoint("Update boundary desired cut/fill");
                }
            }
        }

        /// <summary>
        /// topsoil depth of this Boundary
        /// </summary>
        public double TopsoilDepth
        {
            get { return this.topSoilDepth; }
            set
            {
                if (this.topSoilDepth != value)
                {
                    // Negative depths are refused with a message, but zero is accepted despite the
                    // message wording.
                    if (value < 0)
                    {
                        MessageBox.Show("Topsoil depth must be greater than 0.");
                        return;
                    }
                    // Stored to one decimal, e.g. 0.25 rounds to 0.2 under the default banker's
                    // rounding.
                    this.topSoilDepth = Math.Round(value, 1); ;
                    this.ProjectRef?.SetUndoPoint("Update topsoil depth");
                }
            }
        }

        /// <summary>
        ///  gets the polygon of the boundary
        /// </summary>
        public PolygonD Poly
        {
            get
            {
                // A new polygon is built on every read, so changes made to it do not reach Points.
                return new PolygonD()
                {
                    Points
                };
            }

        }

        /// <summary>
        /// the corners of Boundary
        /// </summary>
        public List<PointD> Points { get; }

        /// <summary>
        /// the project contination this Boundary
        /// </summary>
        public Project ProjectRef { get; set; }
        #endregion


        #region IMESSerialize

        /// <summary>
        /// serialize this boundary to the binaryWriter
        /// </summary>
        /// <param name="writer">the binaryWriter help to serialize</param>
        public void Serialize(BinaryWriter writer)
        {
            // Version 4 writes mark, corners, topsoil depth, then the desired cut/fill.
            int serVersion = 4;
            writer.Write(serVersion);
            writer.Write(this.mark);
            writer.Write(this.Points.Count);
            for (int i = 0; i < this.Points.Count; i++)
                this.Points[i].Serialize(writer);
            // The topsoil depth and then the desired cut/fill are appended so that the version 3
            // and 4 readers can read the same leading fields as version 2.
            writer.Write(topSoilDepth);
            writer.Write(desiredCutFill);
        }

        /// <summary>
        /// deserialize a boundary from the binaryReader
        /// </summary>
        /// <param name="reader">the binaryReader help to deserialize</param>
        public void Deserialize(BinaryReader reader)
        {
            int serVersion = reader.ReadInt32();
            if (serVersion == 1)
                Deserialize1(reader);
            else if (serVersion == 2)
                Deserialize2(reader);
            else if (serVersion == 3)
                Deserialize3(reader);
            else if (serVersion == 4)
            {
                // Version 4 is version 3 followed by the desired cut/fill.
                Deserialize3(reader);
                this.desiredCutFill = reader.ReadDouble();
            }
        }



        /// <summary>
        /// deserialize a boundary version 1
        /// </summary>
        /// <param name="reader">the binaryReader help to deserialize</param>
        private void Deserialize1(BinaryReader reader)
        {
            // Version 1 files hold corners only; the mark stays empty, and Boundaries names it
            // from its position.
            this.Points.Clear();
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                PointD pt = new PointD();
                pt.Deserialize(reader);
                this.Points.Add(pt);
            }
        }

        /// <summary>
        /// deserialize a boundary version 2
        /// </summary>
        /// <param name="reader">the binaryReader help to deserialize</param>
        private void Deserialize2(BinaryReader reader)
        {
            this.mark = reader.ReadString();
            this.Points.Clear();
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                PointD pt = new PointD();
                pt.Deserialize(reader);
                this.Points.Add(pt);
            }
        }


        /// <summary>
        /// deserialize a boundary version 3
        /// </summary>
        /// <param name="reader">the binaryReader help to deserialize</param>
        private void Deserialize3(BinaryReader reader)
        {
            this.mark = reader.ReadString();
            this.Points.Clear();
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                PointD pt = new PointD();
                pt.Deserialize(reader);
                this.Points.Add(pt);
            }
            this.topSoilDepth = reader.ReadDouble();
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
    }
}
