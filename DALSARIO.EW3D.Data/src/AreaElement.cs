using System.Collections.Generic;
using System.Linq;

using DALSARIO.Utilities.Interface;
using System.IO;
using DALSARIO.Geometry;
using DALSARIO.EW3D.EWData.Interface;




namespace DALSARIO.EW3D.Data
{
    /// <summary>
    /// areaElement class is to store a shape polygon for area on construction site 
    /// </summary>
    public class AreaElement : IMESSerialize, IMESCopy<AreaElement>, IAreaElement
    {

        public static readonly double minSize = 250;

        /// <summary>
        /// constructor, initialize with a project
        /// </summary>
        /// <param name="proj">a project contains the areaElement</param>
        public AreaElement(Project proj)
        {
            // The bound starts as an empty polygon that Deserialize fills in place, since Bound
            // has no setter.
            this.ProjectRef = proj;
            this.Mark = string.Empty;
            this.Bound = new PolygonD();
        }

        /// <summary>
        /// constructor, initialize with a project
        /// </summary>
        /// <param name="proj">a project contains the areaElement</param>
        /// <param name="mark">mark of this areaElement</param>
        /// <param name="pts">the bound points list</param>
        public AreaElement(Project proj, string mark, List<PointD> pts)
        {
            this.ProjectRef = proj;
            this.Mark = mark;
            this.Bound = new PolygonD(pts);
        }

        /// <summary>
        /// constructor, initialize with a project
        /// </summary>
        /// <param name="proj">a project contains the areaElement</param>
        /// <param name="mark">the areaElement mark</param>
        /// <param name="bound">the bound polygon for this areaElement</param>
        public AreaElement(Project proj, string mark, PolygonD bound)
        {
            this.ProjectRef = proj;
            this.Mark = mark;
            // The given polygon is kept by reference, so later changes to it show up in this
            // element.
            this.Bound = bound;
        }

        #region properties
        /// <summary>
        /// the bound polygon for this areaElement
        /// </summary>
        public PolygonD Bound { get; }

        /// <summary>
        /// mark of this areaElement
        /// </summary>
        public string Mark { get; set; }

        /// <summary>
        /// size of this areaElement measured by its first side
        /// </summary>
        public double Size
        {
            // Reads the first two corners, so a bound with fewer than two points throws here; the
            // value is the length of the first side only, not an area or perimeter.
            get { return  this.Bound[0].Distance(this.Bound[1]); }
        }

        /// <summary>
        /// the project contains this areaElement
        /// </summary>
        public Project ProjectRef { get; }

        #endregion


        #region IMESSerialize

        /// <summary>
        /// serialize this areaElement to the binaryWriter
        /// </summary>
        /// <param name="writer">the binaryWriter help to serialize</param>
        public void Serialize(BinaryWriter writer)
        {
            // The layout is version, mark, then polygon; bump this number and add a matching
            // reader branch when the layout changes.
            int serVersion = 1;
            writer.Write(serVersion);
            writer.Write(this.Mark);
            this.Bound.Serialize(writer);
        }

        /// <summary>
        /// deserialize an areaElement from the binaryReader
        /// </summary>
        /// <param name="reader">the binaryReader help to deserialize</param>
        public void Deserialize(BinaryReader reader)
        {
            // An unknown version reads nothing past the version number, which leaves the stream
            // misaligned for whatever is read next.
            int serVersion = reader.ReadInt32();
            if (serVersion == 1)
                Deserialize1(reader);
        }


        /// <summary>
        /// deserialize an areaElement version 1
        /// </summary>
        /// <param name="reader">the binaryReader help to deserialize</param>
        private void Deserialize1(BinaryReader reader)
        {

            this.Mark = reader.ReadString();
            this.Bound.Deserialize(reader);

        }

        #endregion


        #region copy

        /// <summary>
        /// Copy to target object
        /// </summary>
        /// <param name="target">a areaElement object to copy to</param>
        public void CopyTo(AreaElement target)
        {
            Copy.CopyObject<AreaElement>(this, target);
        }

        /// <summary>
        /// Copy from source object
        /// </summary>
        /// <param name="source">a areaElement object to copy from</param>
        public void CopyFrom(AreaElement source)
        {
            Copy.CopyObject<AreaElement>(source, this);

        }

        #endregion
    }
}
