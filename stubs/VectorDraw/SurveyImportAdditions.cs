// Stand-in additions for VectorDraw (point lists, arrays and texts) that the earthworks survey
// import calls: adding a point unless one lies within a tolerance, moving and scaling all points,
// adding a range to an array, and the text and angle every text figure has. Own code written from
// the callers.
using System.Collections.Generic;

namespace VectorDraw.Generics
{
    public partial class vdArray<T>
    {
        public void AddRange(IEnumerable<T> collection)
        {
            foreach (var item in collection)
            {
                AddItem(item);
            }
        }
    }
}

namespace VectorDraw.Geometry
{
    public partial class gPoints
    {
        /// <summary>Adds a copy of the point unless a point already in the list lies within tolerance of it.</summary>
        public void AddUnique(gPoint point, double tolerance)
        {
            foreach (var existing in this)
            {
                if (existing.Distance3D(point) <= tolerance)
                {
                    return;
                }
            }
            AddItem(new gPoint(point.x, point.y, point.z));
        }

        public void Translate(double dx, double dy, double dz)
        {
            foreach (var p in this)
            {
                p.x += dx;
                p.y += dy;
                p.z += dz;
            }
        }

        public void Scale(double xScale, double yScale, double zScale)
        {
            foreach (var p in this)
            {
                p.x *= xScale;
                p.y *= yScale;
                p.z *= zScale;
            }
        }
    }
}

namespace VectorDraw.Professional.vdFigures
{
    public partial interface IvdTextCommon
    {
        string TextString { get; set; }
        double Rotation { get; set; }
    }
}
