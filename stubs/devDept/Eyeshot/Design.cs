// Stand-in for devDept Eyeshot's design document (devDept.Eyeshot.Control.Design) and its point
// cloud entities (devDept.Eyeshot.Entities.PointCloud, FastPointCloud): a plain list of entities
// that keeps what the code adds. Nothing is drawn or loaded.
using System.Collections.Generic;

namespace devDept.Eyeshot.Control
{
    public partial class Design
    {
    }
}

namespace devDept.Eyeshot.Entities
{
    public abstract partial class Entity
    {
    }

    /// <summary>Points kept as vertices.</summary>
    public class PointCloud : Entity
    {
        public PointCloud(devDept.Geometry.Point3D[] vertices)
        {
            Vertices = vertices;
        }

        public override devDept.Geometry.Point3D[] Vertices { get; set; }
    }

    /// <summary>Points kept as one flat array of X, Y, Z triples.</summary>
    public partial class FastPointCloud : Entity
    {
        public FastPointCloud(float[] pointArray)
        {
            PointArray = pointArray;
        }

        public float[] PointArray { get; }
    }
}
