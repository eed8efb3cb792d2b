/*
 * Holds a cut/fill grid: its settings (angle, interval, offset) and the generated X grid lines, Y
 * grid lines and data points, and stores them in a versioned binary form. Update and Clear change
 * the settings, discard the generated lists and record an undo point on the owning project when
 * there is one. ClearGeneratedData discards only the generated lists. IsEmpty and Bound are
 * derived from the grid lines. Deserialize dispatches on a leading version number, and version 2
 * reads the version 1 fields followed by the offset.
 */
using System.Collections.Generic;
using System.Linq;

using DALSARIO.Geometry;
using DALSARIO.Utilities.Interface;
using System.IO;
using System.ComponentModel;

namespace DALSARIO.EW3D.Data
{
    /// <summary>
    /// The CutFillGridSystem class stores the grid lines and data points of a cut/fill grid
    /// </summary>
    public class CutFillGridSystem : IMESSerialize, IMESCopy, IMESCopy<IMESSerialize>
    {
        /// <summary>
        /// Owning project used only for undo points; it may be null, so every call goes through the
        /// null-conditional operator.
        /// </summary>
        private Project proj;

        /// <summary>
        /// construct, initialize all data
        /// </summary>
        public CutFillGridSystem(Project proj)
        {
            this.proj = proj;
            this.XGrids = new List<LineD>();
            this.YGrids = new List<LineD>();
            this.DataPoints = new List<PointD>();
        }


        #region methods

        /// <summary>
        /// Keeps Angle, Interval and Offset and records no undo point, unlike Clear and Update.
        /// </summary>
        public void ClearGeneratedData()
        {
            XGrids.Clear();
            YGrids.Clear();
            DataPoints.Clear();
        }

        /// <summary>
        /// Resets every setting to zero or an empty offset as well as the generated lists, then
        /// records one undo point for the whole reset.
        /// </summary>
        public void Clear()
        {
            this.Angle = 0;
            this.Interval = 0;
            this.Offset = PointD.Empty;
            XGrids.Clear();
            YGrids.Clear();
            DataPoints.Clear();
            this.proj?.SetUndoPoint("Remove grid system", false);
        }

        /// <summary>
        /// Nothing in this method rebuilds the grid, so IsEmpty is true after it returns until the
        /// lists are filled again.
        /// </summary>
        public void Update(double angle, int interval, PointD offset)
        {
            XGrids.Clear();
            YGrids.Clear();
            DataPoints.Clear();
            Angle = angle;
            Interval = interval;
            Offset = offset;
            this.proj?.SetUndoPoint("Update grid system", false);

        }



        #endregion

        #region properties
        [Browsable(false)]
        public bool IsEmpty
        {
            // Data points are not checked, so a grid holding points but no lines still counts as
            // empty.
            get { return XGrids.Count == 0 && YGrids.Count == 0; }
        }

        [Browsable(false)]
        public List<LineD> XGrids { get; private set; }
        public PointD Offset { get; private set; }

        [Browsable(false)]
        public List<LineD> YGrids { get; private set; }

        [Browsable(false)]
        public List<PointD> DataPoints { get; private set; }

        [Browsable(false)]
        public double Angle { get; private set; }

        [Browsable(false)]
        public int Interval { get; private set; }

        [Browsable(false)]
        public PolygonD Bound
        {
            get
            {
                PolygonD pd = new PolygonD();
                // The corners below index both XGrids and YGrids; IsEmpty only rules out both
                // being empty at once.
                if (IsEmpty)
                    return pd;
                // Corner order is the first X line's start, the first Y line's end, the last Y
                // line's end, then the first X line's end.
                pd.PointList.Add(XGrids[0].StartPoint);
                pd.PointList.Add(YGrids[0].EndPoint);
                pd.PointList.Add(YGrids[YGrids.Count - 1].EndPoint);
                pd.PointList.Add(XGrids[0].EndPoint);
                return pd;
            }
        }


        #endregion


        #region IMESSerialize

        /// <summary>
        /// serialize this CutFillGridSystem to the binaryWriter
        /// </summary>
        /// <param name="writer">the binaryWriter help to serialize</param>
        public void Serialize(BinaryWriter writer)
        {
            // Write order is version, X lines, Y lines, data points, angle, interval, offset;
            // Deserialize1 and Deserialize2 read in exactly this order.
            int serVersion = 2;
            writer.Write(serVersion);
            DALSARIO.Utilities.SerializeHelper.SerializeWithTypes<LineD>(this.XGrids, writer);
            DALSARIO.Utilities.SerializeHelper.SerializeWithTypes<LineD>(this.YGrids, writer);
            DALSARIO.Utilities.SerializeHelper.SerializeWithTypes<PointD>(this.DataPoints, writer);
            writer.Write(Angle);
            writer.Write(Interval);
            Offset.Serialize(writer);
        }

        /// <summary>
        /// deserialize a CutFillGridSystem from the binaryReader
        /// </summary>
        /// <param name="reader">the binaryReader help to deserialize</param>
        public void Deserialize(BinaryReader reader)
        {
            // Any other version number reads nothing further and leaves the current state
            // unchanged.
            int serVersion = reader.ReadInt32();
            if (serVersion == 1)
                Deserialize1(reader);
            else if (serVersion == 2)
                Deserialize2(reader);
        }



        /// <summary>
        /// deserialize a CutFillGridSystem version 2
        /// </summary>
        /// <param name="reader">the binaryReader help to deserialize</param>
        private void Deserialize2(BinaryReader reader)
        {
            // Version 1 data has no offset, so reading it leaves Offset at its previous value.
            Deserialize1(reader);
            PointD offset = new PointD();
            offset.Deserialize(reader);
            Offset = offset;
        }


        /// <summary>
        /// deserialize a CutFillGridSystem version 1
        /// </summary>
        /// <param name="reader">the binaryReader help to deserialize</param>
        private void Deserialize1(BinaryReader reader)
        {
            this.XGrids.Clear();
            this.YGrids.Clear();
            this.DataPoints.Clear();

            // The properties are pointed at new lists here, so the Clear calls above only empty
            // the old list objects, which any holder of an earlier reference will see emptied.
            this.XGrids = DALSARIO.Utilities.SerializeHelper.DeserializeListWithTypes<LineD>(reader);
            this.YGrids = DALSARIO.Utilities.SerializeHelper.DeserializeListWithTypes<LineD>(reader);
            this.DataPoints = DALSARIO.Utilities.SerializeHelper.DeserializeListWithTypes<PointD>(reader);
            this.Angle = reader.ReadDouble();
            this.Interval = reader.ReadInt32();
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
