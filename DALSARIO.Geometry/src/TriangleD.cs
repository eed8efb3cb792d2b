/*
 * Stores a triangle as three PointD vertices and answers vertex and area queries by building a
 * PolygonD from them in Pt1, Pt2, Pt3 order. Serialize writes a version int followed by the three
 * points, and Deserialize reads the version and then the points through Deserialize1 in the same
 * order.
 */
using System.IO;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.Geometry
{
    public class TriangleD : IMESSerialize
    {
        PointD _pt1;
        PointD _pt2;
        PointD _pt3;

        public PointD Pt1
        {
            get { return _pt1; }
            set { _pt1 = value; }
        }

        public PointD Pt2
        {
            get { return _pt2; }
            set { _pt2 = value; }
        }

        public PointD Pt3
        {
            get { return _pt3; }
            set { _pt3 = value; }
        }

        public TriangleD(PointD pt1, PointD pt2, PointD pt3)
        {
            Pt1 = pt1;
            Pt2 = pt2;
            Pt3 = pt3;
        }
        public bool AtVertex(PointD pt)
        {
            PolygonD Poly = this.ToPolygon();
            // List.Contains compares with PointD's Equals, so whether a near-miss counts as a
            // vertex depends on that method.
            if (Poly.PointList.Contains(pt))
                return true;
            else return false;
        }
        public PolygonD ToPolygon()
        {
            return new PolygonD(new PointD[] { Pt1, Pt2, Pt3 });
        }
        public double Area()
        {
            PolygonD Poly = new PolygonD(new PointD[] { Pt1, Pt2, Pt3 });
            // The area is the value PolygonD.Area returns for the three vertices; a fresh polygon
            // is built on each call.
            return Poly.Area;
        }

        private void Deserialize1(BinaryReader binaryReader)
        {
            _pt1.Deserialize(binaryReader);
            _pt2.Deserialize(binaryReader);
            _pt3.Deserialize(binaryReader);

        }
        public void Serialize(BinaryWriter writer)
        {
            int version = 1;
            writer.Write(version);

            Pt1.Serialize(writer);
            Pt2.Serialize(writer);
            Pt3.Serialize(writer);
        }

        public void Deserialize(BinaryReader reader)
        {
            int version = reader.ReadInt32();
            switch (version)
            {
                case 1:
                    Deserialize1(reader);
                    return;
                default:
                    // Any version other than 1 throws SerializeVersionNotFound before any point is
                    // read.
                    throw new SerializeVersionNotFound();
            }
        }
    }

}
