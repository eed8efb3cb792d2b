using System;
using System.Collections.Generic;
using System.Linq;

using DALSARIO.Geometry;
using DALSARIO.Utilities.Interface;
using System.IO;
using DALSARIO.Utilities.Helper;


namespace DALSARIO.EW3D.Data
{
    /// <summary>
    /// cutsections class
    /// </summary>
    public class CutSections : IMESSerialize, IMESCopy, IMESCopy<IMESSerialize>
    {
        private Project proj;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="proj"></param>
        public CutSections(Project proj)
        {
            this.proj = proj;
            this.List = new List<CutSection>();
        }



        /// <summary>
        /// add a new cross section to this cut sections
        /// </summary>
        /// <param name="cut">the line of new cross section</param>
        /// <param name="showFull">show full profile</param>
        /// <returns>is operate success</returns>
        public bool Add(LineD cut, bool showFull)
        {
            var markList = List.Select(c => { return c.Mark; }).ToList();
            // Only the very first section is named "Cut 1"; after that, names come from the
            // existing marks.
            var mark = markList.Count == 0 ? "Cut 1" : Mark.GenerateNew(markList);
            CutSection cs = new CutSection(this.proj, mark, cut, showFull);
            // The Id given here is replaced inside Add, which assigns another, so Ids are not
            // consecutive.
            cs.Id = GenerateId();
            return Add(cs);
        }

        /// <summary>
        /// add a new cross section sharing the mark and display of a reference section, without firing events
        /// </summary>
        /// <param name="reference">the reference cross section</param>
        /// <param name="segment">the line of new cross section</param>
        /// <returns>is operate success</returns>
        public bool AddAttached(CutSection reference, LineD segment)
        {
            // The new section reuses the reference mark and display setting. Add is called with
            // events suppressed, so no undo point or change event is raised.
            var cs = new CutSection(proj, reference.Mark, segment, reference.ShowFull);
            cs.Id = GenerateId();
            return Add(cs, true);
        }

        /// <summary>
        /// add a new cross section to this cut sections
        /// </summary>
        /// <param name="cs">the new cross section</param>
        /// <returns>is operate success</returns>
        public bool Add(CutSection cs)
        {
            return Add(cs, false);
        }

        private bool Add(CutSection cs, bool suppressEvent)
        {
 
            var compareLine = new LineD(cs.Line.StartPoint, new PointD(cs.Line.StartPoint.X + 1000, cs.Line.StartPoint.Y));
            var angle = compareLine.AngleD(cs.Line);

            // Every added section gets a fresh Id here, overwriting any Id it already had,
            // including one read from a file.
            cs.Id = GenerateId();
            List.Add(cs);
            if (this.proj != null && !suppressEvent)
            {
                this.proj.SetUndoPoint("Add cut section", false);
                this.proj.FireCutSectionChanged();
            }
            return true;
        }

        /// <summary>
        /// Add sections that are attached directly to another section
        /// </summary>
        /// <param name="referenceLine">The cutsection that all new sections are attached to</param>
        /// <param name="cutLines">Coordinates for new cutsection lines</param>
        /// <param name="showFull">ShowFull value for the new cut sections</param>
        public void Add(CutSection referenceLine, IEnumerable<LineD> cutLines, bool showFull)
        {
            // The reference mark is taken out and then appended once, so the new names are
            // generated with it counted only once.
            List<string> markList = List
                .Select(c => c.Mark)
                .Where((m) => m != referenceLine.Mark)
                .ToList();

            markList.Add(referenceLine.Mark);
            foreach (var cut in cutLines)
            {
                var mark = Mark.GenerateNew(markList);
                // Each new mark is added straight away so the next generated name differs from it.
                markList.Add(mark);


                CutSection cs = new CutSection(this.proj, mark, cut, showFull);
                cs.Id = GenerateId();
                List.Add(cs);
            }

            // One undo point and one change event cover the whole batch of new sections.
            if (this.proj != null)
            {
                this.proj.SetUndoPoint("Add cut section", false);
                this.proj.FireCutSectionChanged();
            }
        }

        /// <summary>
        /// remove some cut sections
        /// </summary>
        /// <param name="css">the cut sections to remove</param>
        public void Remove(List<CutSection> css)
        {
            bool isSet = false;
            for (int i = css.Count - 1; i >= 0; i--)
            {
                if (this.List.Contains(css[i]))
                {
                    this.List.Remove(css[i]);
                    isSet = true;
                }
            }


            if (isSet && this.proj != null)
            {
                this.proj.SetUndoPoint("Remove cut sections", false);
                this.proj.FireCutSectionChanged();
            }
        }

        /// <summary>
        /// remove a cut section
        /// </summary>
        /// <param name="cs">the cut section to remove</param>
        public void Remove(CutSection cs)
        {
            if (this.List.Contains(cs))
            {
                this.List.Remove(cs);
                if (this.proj != null)
                {
                    this.proj.SetUndoPoint("Remove cut section", false);
                    this.proj.FireCutSectionChanged();
                }
            }
        }



        #region methods



        #endregion

        #region properties

        /// <summary>
        /// a list of the cross section in this cutsections
        /// </summary>
        public List<CutSection> List
        {
            get;
            set;
        }

        /// <summary>
        /// get the Xth cross section in this cutsections
        /// </summary>
        public CutSection this[int index]
        {
            get { return this.List[index]; }
            set { this.List[index] = value; }
        }

        /// <summary>
        /// get count of the  cross section in this cutsections
        /// </summary>
        public int Count
        {
            get { return this.List.Count; }
        }
        #endregion


        #region IMESSerialize

        /// <summary>
        /// serialize this cutsections to the binaryWriter
        /// </summary>
        /// <param name="writer">the binaryWriter help to serialize</param>
        public void Serialize(BinaryWriter writer)
        {
            int serVersion = 1;
            writer.Write(serVersion);
            writer.Write(this.List.Count);
            for (int i = 0; i < this.List.Count; i++)
            {
                this.List[i].Serialize(writer);
            }
        }

        /// <summary>
        /// deserialize a cutsections from the binaryReader
        /// </summary>
        /// <param name="reader">the binaryReader help to deserialize</param>
        public void Deserialize(BinaryReader reader)
        {
            int serVersion = reader.ReadInt32();
            if (serVersion == 1)
                this.Deserialize1(reader);
        }

        private void Deserialize1(BinaryReader reader)
        {
            int listCount = reader.ReadInt32();
            this.List.Clear();
            for (int i = 0; i < listCount; i++)
            {
                CutSection cs = new CutSection(this.proj);
                cs.Deserialize(reader);
                this.List.Add(cs);

                // The fallback name uses the count after adding, so the section at position i
                // (from 0) gets "Cut i+1".
                if (cs.Mark == string.Empty)  // if can't detecte any mark
                    cs.UpdateEmptyMark("Cut " + List.Count);
            }

            // The counter continues from the highest loaded Id so that new sections do not reuse
            // an Id that links may refer to; an empty list starts again from 0.
            globalId = this.List.Any() ? this.List.Max(t=> t.Id) : 0;
        }

        #endregion


        #region IDer


        /// <summary>
        /// Static, so Ids are shared by every project in the process, and loading any project
        /// resets the counter for all of them.
        /// </summary>
        private static int globalId = 0;


        internal int GenerateId()
        {
            System.Threading.Interlocked.Increment(ref globalId);
            return globalId;
        }
        #endregion


        #region Navigation


        /// <summary>
        /// Find a cutsection by ID
        /// </summary>
        /// <param name="id">The unqique ID of a section</param>
        public CutSection GetCutSection(int id)
        {
            return List.FirstOrDefault(t => t.Id == id);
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
