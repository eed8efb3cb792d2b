// Stand-in for devDept Eyeshot's triangle mesh (devDept.Eyeshot.Entities.Mesh): vertices, index
// triangles and a planar mesh built from a closed outline. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using devDept.Eyeshot.Triangulation;
using devDept.Geometry;

namespace devDept.Eyeshot.Entities
{
    public partial class Mesh
    {
        public Mesh()
        {
        }

        public Mesh(IList<Point3D> vertices, IList<IndexTriangle> triangles)
        {
            Vertices = vertices.ToArray();
            Triangles = triangles.ToArray();
        }

        public override Point3D[] Vertices { get; set; } = new Point3D[0];

        public IndexTriangle[] Triangles { get; set; } = new IndexTriangle[0];

        /// <summary>
        /// Triangulates a flat outline lying in any plane. A last point equal to the first closes the
        /// outline and is dropped. The outline is projected on the coordinate plane that its normal
        /// faces most, then ear-clipped; the triangles keep the outline's winding.
        /// </summary>
        public static Mesh CreatePlanar(IList<Point3D> outline)
        {
            var pts = outline.ToList();
            int last = pts.Count - 1;
            if (last > 0 && pts[0].X == pts[last].X && pts[0].Y == pts[last].Y && pts[0].Z == pts[last].Z)
            {
                pts.RemoveAt(last);
            }
            // Newell's normal of the outline.
            double nx = 0, ny = 0, nz = 0;
            for (int i = 0; i < pts.Count; i++)
            {
                var a = pts[i];
                var b = pts[(i + 1) % pts.Count];
                nx += (a.Y - b.Y) * (a.Z + b.Z);
                ny += (a.Z - b.Z) * (a.X + b.X);
                nz += (a.X - b.X) * (a.Y + b.Y);
            }
            Func<Point3D, (double, double)> project;
            if (Math.Abs(nz) >= Math.Abs(nx) && Math.Abs(nz) >= Math.Abs(ny))
            {
                project = pt => (pt.X, pt.Y);
            }
            else if (Math.Abs(nx) >= Math.Abs(ny))
            {
                project = pt => (pt.Y, pt.Z);
            }
            else
            {
                project = pt => (pt.Z, pt.X);
            }
            return new Mesh
            {
                Vertices = pts.ToArray(),
                Triangles = EarClipping.Clip(pts.Select(project).ToList()).ToArray()
            };
        }
    }
}
