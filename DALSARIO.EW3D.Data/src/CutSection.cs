using System;
using System.Collections.Generic;
using System.Linq;

using DALSARIO.Geometry;
using DALSARIO.Utilities.Interface;
using System.IO;
using DALSARIO.Utilities;

namespace DALSARIO.EW3D.Data
{
    /// <summary>
    /// cutsection class
    /// </summary>
    public class CutSection : IMESSerialize, IMESCopy, IMESCopy<IMESSerialize>
    {

        /// <summary>
        /// The shortest allowed cut line, in drawing units; it is not checked anywhere in this
        /// class.
        /// </summary>
        public static readonly double MinLength = 500;

        private string mark;
        private LineD cut;
        private bool showFull;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="proj"></param>
        public CutSection(Project proj)
        {
            ProjectRef = proj;
            this.mark = string.Empty;
            this.cut = new LineD();
            this.showFull = true;
        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="proj"></param>
        /// <param name="mark"></param>
        /// <param name="cut"></param>
        /// <param name="showFull"></param>
        public CutSection(Project proj, string mark, LineD cut, bool showFull)
        {
            ProjectRef = proj;
            this.mark = mark;
            this.cut = cut;
            this.showFull = showFull;
        }

        #region methods

        #endregion

        #region properties
        /// <summary>
        /// mark of this cut section
        /// </summary>
        public string Mark
        {
            get { return mark; }
            set
            {
                if (mark != value && value.Trim() != string.Empty)
                {
                    mark = value;
                    if (this.ProjectRef != null)
                    {
                        this.ProjectRef.SetUndoPoint("Update cut section mark", false);
                        this.ProjectRef.FireCutSectionChanged();
                    }

                }
            }
        }

        /// <summary>
        /// line of this cut section
        /// </summary>
        public LineD Line
        {
            get { return cut; }
            set
            {
                cut = value;
                if (this.ProjectRef != null)
                {
                    this.ProjectRef.SetUndoPoint("Update cut section line", false);
                    this.ProjectRef.FireCutSectionChanged();
                }
            }
        }

        /// <summary>
        /// show full profiles or just display small portion
        /// </summary>
        public bool ShowFull
        {
            get { return showFull; }
            set
            {
                showFull = value;
                if (this.ProjectRef != null)
                {
                    this.ProjectRef.SetUndoPoint("Update cut section show full line", false);
                    this.ProjectRef.FireCutSectionChanged();
                }
            }
        }

        /// <summary>
        /// gets the line angle of this cut section
        /// </summary>
        public double LineAngle
        {
            get
            {
                // Compares with a horizontal line of length 1000 from the start point, giving the
                // cut's direction as an angle in degrees.
                LineD compareLine = new LineD(cut.StartPoint, new PointD(cut.StartPoint.X + 1000, cut.StartPoint.Y));
                return compareLine.AngleD(cut);
            }
        }

        /// <summary>
        /// gets the mark angle of this cut section
        /// </summary>
        public double MarkAngle
        {
            get
            {
                double angle = LineAngle;
                // Flips lines that point leftwards by a half turn so labels are never drawn upside
                // down; e.g. 135 becomes 315, and the result is in radians.
                if (angle > 90 && angle <= 270) angle += 180;
                return Math.PI * angle / 180;
            }
        }

        public Project ProjectRef { get; }

        /// <summary>
        /// Get an ID which is unique across the parent project
        /// </summary>
        public int Id { get; internal set; }

        /// <summary>
        /// Get a reference to preceding CutSection, if it has one
        /// </summary>
        private Func<CutSection> prevCutSection = () => null;

        /// <summary>
        /// Get a reference to next CutSection, if it has one
        /// </summary>
        private Func<CutSection> nextCutSection = () => null;

        /// <summary>
        /// Get a reference to preceding CutSection, if it has one
        /// </summary>
        public CutSection Prev
        {
            get { return prevCutSection(); }
            set
            {
                // Captures the Id now. Passing null throws, and the lookup needs ProjectRef to be
                // non-null when it runs.
                var localValue = value.Id;
                prevCutSection = () => ProjectRef.CutSections.GetCutSection(localValue);
            }
        }

        /// <summary>
        /// Get a reference to next CutSection, if it has one
        /// </summary>
        public CutSection Next
        {
            get { return nextCutSection(); }
            set
            {
                var localValue = value.Id;
                nextCutSection = () => ProjectRef.CutSections.GetCutSection(localValue);
            }
        }
        #endregion


        #region public methods

        /// <summary>
        /// returns the rectangle profile of this cut section
        /// </summary>
        /// <param name="size">the size of the rectangle</param>
        /// <returns>the rectangle profile of this cut section</returns>
        public PolygonD Profile(double size)
        {

            // The two lines parallel to the cut at -size and +size give a band of width 2×size.
            // Their points run start, end, end, start so the outline stays a simple rectangle.
            var line1 = this.cut.ParallelLine(-size);
            var line2 = this.cut.ParallelLine(size);
            return new PolygonD()
            {
                line1.StartPoint,
                line1.EndPoint,
                line2.EndPoint,
                line2.StartPoint
            };
        }

        /// <summary>
        /// gets the perpendicular lines along this cut section
        /// </summary>
        /// <param name="perpLength">the length of each perpendicular line</param>
        /// <returns>the perpendicular lines along this cut section</returns>
        public List<LineD> PerpLines(double perpLength)
        {
            double len = this.cut.Length;
            // Ticks sit at a quarter and at three quarters of perpLength from each end. For
            // example, with perpLength 100 on a cut 1000 long they fall at 25, 75, 925 and 975,
            // and each tick runs 100 to one side and 20 to the other.
            double pos = perpLength * 0.25;
            return new List<LineD> {
                cut.GetPerpLine(pos, -perpLength),
                cut.GetPerpLine(pos, perpLength / 5),

                cut.GetPerpLine(pos * 3, -perpLength),
                cut.GetPerpLine(pos * 3, perpLength / 5),

                cut.GetPerpLine(len - pos * 3, -perpLength),
                cut.GetPerpLine(len - pos * 3, perpLength / 5),

                cut.GetPerpLine(len - pos, -perpLength),
                cut.GetPerpLine(len - pos, perpLength / 5)
            };
        }

        /// <summary>
        /// Swap the Start and end points of the line
        /// </summary>
        public void SwapPoints()
        {
            // A new LineD is assigned rather than the old one changed, because the old one may be
            // shared with a caller.
            this.cut = new LineD(cut.EndPoint, cut.StartPoint);
            if (this.ProjectRef != null)
            {
                this.ProjectRef.SetUndoPoint("Update cut section mark", false);
                this.ProjectRef.FireCutSectionChanged();
            }
        }

        /// <summary>
        /// to update mark when empty while deserializing
        /// </summary>
        /// <param name="mark">new mark</param>
        public void UpdateEmptyMark(string mark)
        {
            // Bypasses the Mark setter, so no undo point or change event is raised while loading.
            this.mark = mark;
        }
        #endregion


        #region IMESSerialize

        /// <summary>
        /// serialize this cutSection to the binaryWriter
        /// </summary>
        /// <param name="writer">the binaryWriter help to serialize</param>
        public void Serialize(BinaryWriter writer)
        {
            // Version 4 appends the Id and the neighbours' Ids after the version 3 fields, with -1
            // where there is no neighbour.
            int serVersion = 4;
            writer.Write(serVersion);
            writer.Write(this.mark);
            cut.Serialize(writer);
            writer.Write(showFull);
            writer.Write(Id);
            // A neighbour whose Id no longer resolves is written as -1, so broken links are
            // dropped on save.
            writer.Write(Prev == null ? -1 : Prev.Id);
            writer.Write(Next == null ? -1 : Next.Id);
        }

        /// <summary>
        /// deserialize a cutsection from the binaryReader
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
                Deserialize4(reader);

        }



        /// <summary>
        /// deserialize a cutsection version 1
        /// </summary>
        /// <param name="reader">the binaryReader help to deserialize</param>
        private void Deserialize1(BinaryReader reader)
        {
            // Version 1 holds only the line; the mark stays empty and CutSections assigns one
            // after loading.
            this.cut.Deserialize(reader);
        }

        /// <summary>
        /// deserialize a cutsection version 2
        /// </summary>
        /// <param name="reader">the binaryReader help to deserialize</param>
        private void Deserialize2(BinaryReader reader)
        {
            Deserialize1(reader);
            this.showFull = reader.ReadBoolean();
        }

        /// <summary>
        /// deserialize a cutsection version 3
        /// </summary>
        /// <param name="reader">the binaryReader help to deserialize</param>
        private void Deserialize3(BinaryReader reader)
        {
            this.mark = reader.ReadString();
            this.cut.Deserialize(reader);
            this.showFull = reader.ReadBoolean();
        }

        /// <summary>
        /// Deserialize version 4 - contains double linked list navigation
        /// </summary>
        /// <param name="reader"></param>
        private void Deserialize4(BinaryReader reader)
        {
            Deserialize3(reader);

            this.Id = reader.ReadInt32();
            var localPrevRef = reader.ReadInt32();
            var localNextRef = reader.ReadInt32();

            // The neighbour Ids are resolved lazily because the neighbours may not be loaded yet.
            // A stored -1 simply finds no match.
            this.prevCutSection = () => { return ProjectRef != null ? ProjectRef.CutSections.GetCutSection(localPrevRef) : null; };
            this.nextCutSection = () => { return ProjectRef != null ? ProjectRef.CutSections.GetCutSection(localNextRef) : null; };
        }

        #endregion

        #region copy

        /// <summary>
        /// Copy to target object
        /// </summary>
        /// <param name="target">a target object to copy to</param>
        public void CopyTo(IMESSerialize target)
        {
            DALSARIO.Utilities.Interface.Copy.CopyObject<IMESSerialize>(this, target);
        }

        /// <summary>
        /// Copy from source object
        /// </summary>
        /// <param name="source">a source object to copy from</param>
        public void CopyFrom(IMESSerialize source)
        {
            DALSARIO.Utilities.Interface.Copy.CopyObject<IMESSerialize>(source, this);
        }

        #endregion
    }
}
