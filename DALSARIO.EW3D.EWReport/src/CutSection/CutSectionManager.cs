/*
 * Two immutable records each pair a boundary shape with a mark and a topsoil value: one holds a
 * single line, the other a polygon.
 */
using System;
using DALSARIO.Geometry;

namespace DALSARIO.EW3D.EWReport.CutSection
{
    public class BoundaryLineInfo
    {
        public LineD Line { get; }
        public string Mark { get; }
        public double TopSoilDepth { get; }

        public BoundaryLineInfo(LineD line, string mark, double topSoilDepth )
        {
            Line = line;
            TopSoilDepth = topSoilDepth;
            Mark = mark;
        }

        /// <summary>
        /// Identity is the line alone, and Mark and TopSoilDepth are ignored. Two infos on the same
        /// line are therefore equal and collapse into one entry in hash-based collections, and
        /// GetHashCode below must stay consistent with this.
        /// </summary>
        public override bool Equals(object obj)
        {
            var a = obj as BoundaryLineInfo;
            if (a == null)
                return false;
            return a.Line == this.Line;
        }

        protected bool Equals(BoundaryLineInfo other)
        {
            return Line.Equals(other.Line);
        }


        public override int GetHashCode()
        {
            return Line.GetHashCode();
        }
    }

    public class BoundaryPoly3DInfo
    {
        public string Mark { get; }
        public double TopSoil { get; }
        public PolygonD Boundary { get; }
        public BoundaryPoly3DInfo(PolygonD boundary,string mark,double topSoil)
        {
            Boundary = boundary;
            Mark = mark;
            TopSoil = topSoil;
        }
    }

   
}
