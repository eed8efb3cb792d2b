/*
 * Holds a 3D polyline as an ordered point list and exposes it as one Line3D per pair yielded by
 * Pairwise; those segments back GetLine-style access, the small-segment check and the I1DGeometry
 * view. Move and UpdatePoints edit the list in place, while ConvertTo2D and the PolyLineD
 * constructor map between 2D and 3D. Serialize writes a version int and then the points, and
 * Deserialize reads them back in that order.
 */
using DALSARIO.Utilities.Extension;
using DALSARIO.Utilities.Interface;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DALSARIO.Geometry
{
    public class PolyLine3D:IMESSerialize, ICompositeCurves
    {
        /// <summary>
        /// The list passed to the constructor is stored as is, so the caller and this polyline
        /// share it and Move changes both.
        /// </summary>
        public List<Point3D> Points { get; private set; }

        public PolyLineD ConvertTo2D()
        {
            return new PolyLineD(Points.Select(pt => (PointD)pt).ToList());
        }

        public IEnumerable<Line3D> Lines
        {
            get
            {
                foreach (var links in Points.Pairwise())
                {
                    yield return new Line3D(links.Item1, links.Item2);
                }
            }
        }

        public void Move(Point3D offset)
        {
            for (int i = 0; i < Points.Count; i++)
            {
                Points[i] = Points[i] + offset;
            }
        }

        public Line3D GetLine(int index)
        {
            // index must be below Points.Count - 1; otherwise the List indexer throws
            // ArgumentOutOfRangeException.
            return new Line3D(Points[index], Points[index + 1]);
        }

        public bool AnyLengthSmall(double tolerance)
        {
            foreach (var line3D in Lines)
            {
                if (Epsilon.IsValueZero(line3D.Length, tolerance))
                    return true;
            }

            return false;
        }

        public PolyLine3D():this(new List<Point3D>())
        {
            
        }

        public PolyLine3D(PolyLineD polyLineD,double z):this(polyLineD.Points.Select(pt=>new Point3D(pt,z)).ToList())
        {
            
        }
        public PolyLine3D(List<Point3D> points)
        {
            Points = points;
        }

        public void UpdatePoints(List<Point3D> points)
        {
            Points.Clear();
            Points.AddRange(points);
        }

        public void Serialize(BinaryWriter writer)
        {
            int version = 1;
            writer.Write(version);

            IMESSerializeHelper.Write(writer, Points);
        }

        public void Deserialize(BinaryReader reader)
        {
            int version = reader.ReadInt32();

            Points=  IMESSerializeHelper.ReadList<Point3D>(reader);
        }

        public IEnumerable<I1DGeometry> CurveGeometries => Lines.Cast<I1DGeometry>();
    }
}
