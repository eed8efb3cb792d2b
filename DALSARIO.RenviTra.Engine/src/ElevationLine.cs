/*
 * Represents a profile segment between two VerticalPoint values, giving its plotted length, its
 * grade in percent and a linear elevation at any chainage. Length is cached in a field that the
 * point setters refresh and that every Length read recomputes. Serialization writes a version
 * number first, and Deserialize reads the rest only for version 1.
 */
using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Windows;
using DALSARIO.Geometry;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.RenviTra.Engine
{
    /// <summary>
    /// Represents a straight line segment along the profile of vertical alignment
    /// </summary>
    public class ElevationLine : IStraightLineSegment, IMESCopy<ElevationLine>, IMESSerialize
    {
        /// <summary>
        /// Cached length. The two-point constructor does not refresh it, so it stays 0 until a
        /// point setter or a Length read runs, and Serialize writes it as it stands.
        /// </summary>
        private double length = 0;

        private VerticalPoint pt1 = new VerticalPoint();
        public VerticalPoint FirstPoint
        {
            get { return pt1; }
            set
            {
                pt1 = value;
                recalculateLength();
            }
        }

        private VerticalPoint pt2 = new VerticalPoint();
        public VerticalPoint SecondPoint
        {
            get { return pt2; }
            set
            {
                pt2 = value;
                recalculateLength();
            }
        }
        
        public ElevationLine() { }
        public ElevationLine(VerticalPoint firstPoint, VerticalPoint secondPoint)
        {
            pt1 = firstPoint;
            pt2 = secondPoint;
        }
        private void recalculateLength()
        {
            length = DALSARIO.Geometry.XMath.Distance2D(pt1.ToPointD(), pt2.ToPointD());
        }

        public double Length
        {
            get {
                recalculateLength();
                return length; }
            set { }
        }

        /// <summary>
        /// Percent
        /// </summary>
        public double Grade
        {
            // Rise over run times 100: elevations 50 and 52 at chainages 100 and 200 give 2. Equal
            // chainages divide by zero, giving infinity or NaN.
            get { return (pt2.Elevation - pt1.Elevation) / (pt2.Chainage - pt1.Chainage) * 100; }
        }

        public LineD ToLineD()
        {
            return new LineD(FirstPoint.ToPointD(), SecondPoint.ToPointD());
        }

        public double GetElevationOnCurve(double chainage)
        {
            // Linear interpolation between the two points: with the same points, chainage 150
            // gives 50 + 50 × 2 / 100 = 51. Chainages outside the segment extrapolate along the
            // same grade.
            return pt1.Elevation + (chainage - pt1.Chainage) * (pt2.Elevation - pt1.Elevation) / (pt2.Chainage - pt1.Chainage);
        }

        #region Mark

        public string Mark
        {
            get { return ToString(); }
            set {
            }
        }

        #endregion

        #region ToString
        public override string ToString()
        {
            return pt1.Mark + " - " + pt2.Mark;
        }
        #endregion

        #region Serializable
        public void Serialize(BinaryWriter writer)
        {
            int _version = 1;
            writer.Write(_version);
            writer.Write(length);
            pt1.Serialize(writer);
            pt2.Serialize(writer);
        }
        public void Deserialize(BinaryReader reader)
        {
            // Any version other than 1 consumes only the version int, leaving the segment's data
            // unread in the stream.
            int _version = reader.ReadInt32();
            if (_version == 1)
                Deserialize1(reader);
        }
        private void Deserialize1(BinaryReader reader)
        {
            length = reader.ReadDouble();
            pt1.Deserialize(reader);
            pt2.Deserialize(reader);
        }
        #endregion

        #region IMESCopy
        public void CopyTo(ElevationLine target)
        {
            Utilities.Interface.Copy.CopyObject<ElevationLine>(this, target);
        }

        public void CopyFrom(ElevationLine source)
        {
            Utilities.Interface.Copy.CopyObject<ElevationLine>(source, this);
        }
        #endregion
    }
}
