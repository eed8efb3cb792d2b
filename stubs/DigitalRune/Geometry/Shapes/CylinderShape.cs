// Stand-in for DigitalRune.Geometry.Shapes.CylinderShape: a solid cylinder centred on the origin
// with its axis along the local Y axis. Own code: its surface is given as triangles round a
// polygon of Segments sides, and the inside test is exact.
using System;
using DigitalRune.Geometry.Meshes;
using DigitalRune.Mathematics.Algebra;

namespace DigitalRune.Geometry.Shapes
{
    public class CylinderShape : Shape
    {
        private const int Segments = 24;

        public CylinderShape(float radius, float height)
        {
            Radius = radius;
            Height = height;
        }

        public float Radius { get; set; }

        public float Height { get; set; }

        public override Vector3F InnerPoint => Vector3F.Zero;

        public override Shape Clone() => new CylinderShape(Radius, Height);

        /// <summary>
        /// The side as two triangles per segment and each cap as a fan round its centre.
        /// </summary>
        public override TriangleMesh GetMesh(float relativeError, int iterationLimit)
        {
            float r = Math.Abs(Radius), h = Math.Abs(Height) / 2;
            var mesh = new TriangleMesh();
            var top = new Vector3F(0, h, 0);
            var bottom = new Vector3F(0, -h, 0);
            for (int i = 0; i < Segments; i++)
            {
                Vector3F Rim(int k, float y)
                {
                    double angle = 2 * Math.PI * (k % Segments) / Segments;
                    return new Vector3F(r * (float)Math.Cos(angle), y, r * (float)Math.Sin(angle));
                }

                Vector3F b0 = Rim(i, -h), b1 = Rim(i + 1, -h), t0 = Rim(i, h), t1 = Rim(i + 1, h);
                mesh.Add(new Triangle(b0, t0, b1), false);
                mesh.Add(new Triangle(b1, t0, t1), false);
                mesh.Add(new Triangle(top, t1, t0), false);
                mesh.Add(new Triangle(bottom, b0, b1), false);
            }
            return mesh;
        }

        internal override bool Contains(Vector3F localPoint) =>
            Math.Abs(localPoint.Y) <= Math.Abs(Height) / 2 &&
            localPoint.X * localPoint.X + localPoint.Z * localPoint.Z <= Radius * Radius;
    }
}
