/*
 * Holds one contour band polygon as a ring of 3D vertices, with its band index in Color.
 */
using DALSARIO.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.EW3D.EWEngine.Contours
{
    public class CPolygon:IComparable
    {
        internal List<Point3D> pts = new List<Point3D>();

        public CPolygon()
        {
            
        }

        public List<Point3D> Points
        {
            get
            {
                return pts;
            }
        }

        public int Color { get; set; }
        /// <summary>
        /// A point within distance 1 of any existing vertex is dropped, so near-coincident corners
        /// can leave fewer vertices than were added.
        /// </summary>
        public void Add(Point3D pt)
        {
            foreach(var psi in pts)
            {
                var d = psi.Distance(pt);
                if(d < 1)
                {
                    return;
                }
            }
            pts.Add(pt);
        }

        public PolygonD GetPolygon()
        {
            return new PolygonD(pts.Select(pt => (PointD)pt).ToList());
        }

        /// <summary>
        /// The comparison is reversed, so sorting puts higher Color values first; any argument that
        /// is not a CPolygon compares as equal.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj is CPolygon)
            {
                return (obj as CPolygon).Color.CompareTo(this.Color);
            }
            return 0;
        }
    }
}
