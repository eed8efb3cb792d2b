// Stand-in for DigitalRune.Geometry.Meshes (ITriangleMesh, TriangleMesh): an indexed triangle
// mesh, three indices per triangle. Own code, the members that the callers use.
using System;
using System.Collections.Generic;
using System.Linq;
using DigitalRune.Geometry.Shapes;
using DigitalRune.Mathematics.Algebra;

namespace DigitalRune.Geometry.Meshes
{
    public interface ITriangleMesh
    {
        int NumberOfTriangles { get; }

        Triangle GetTriangle(int index);

        void Transform(Matrix44F matrix);
    }

    public class TriangleMesh : ITriangleMesh
    {
        public TriangleMesh() : this(0, 0)
        {
        }

        public TriangleMesh(int numberOfVertices, int numberOfIndices)
        {
            Vertices = new List<Vector3F>(numberOfVertices);
            Indices = new List<int>(numberOfIndices);
        }

        public List<Vector3F> Vertices { get; set; }

        public List<int> Indices { get; set; }

        /// <summary>
        /// Anything the caller wants to keep with the mesh.
        /// </summary>
        public object Tag { get; set; }


        public int NumberOfTriangles => Indices.Count / 3;

        public Triangle GetTriangle(int index) =>
            new Triangle(Vertices[Indices[3 * index]], Vertices[Indices[3 * index + 1]], Vertices[Indices[3 * index + 2]]);

        /// <summary>
        /// Appends a triangle. With weldVertices a corner equal to an existing vertex reuses it.
        /// </summary>
        public void Add(Triangle triangle, bool weldVertices)
        {
            for (int i = 0; i < 3; i++)
            {
                int index = weldVertices ? Vertices.IndexOf(triangle[i]) : -1;
                if (index < 0)
                {
                    index = Vertices.Count;
                    Vertices.Add(triangle[i]);
                }
                Indices.Add(index);
            }
        }

        /// <summary>
        /// Merges vertices closer than the tolerance (in every coordinate) into the first of them,
        /// drops vertices that no triangle uses and triangles that the merge has collapsed, and
        /// returns how many vertices were removed.
        /// </summary>
        public int WeldVertices(float positionTolerance)
        {
            double cell = Math.Max(positionTolerance, 1e-12);
            var grid = new Dictionary<(long, long, long), List<int>>();
            var kept = new List<Vector3F>();
            var map = new int[Vertices.Count];
            for (int i = 0; i < Vertices.Count; i++)
            {
                var v = Vertices[i];
                var key = ((long)Math.Floor(v.X / cell), (long)Math.Floor(v.Y / cell), (long)Math.Floor(v.Z / cell));
                map[i] = -1;
                for (long dx = -1; dx <= 1 && map[i] < 0; dx++)
                for (long dy = -1; dy <= 1 && map[i] < 0; dy++)
                for (long dz = -1; dz <= 1 && map[i] < 0; dz++)
                {
                    if (grid.TryGetValue((key.Item1 + dx, key.Item2 + dy, key.Item3 + dz), out var candidates))
                    {
                        foreach (var k in candidates.Where(k => Math.Abs(kept[k].X - v.X) <= positionTolerance &&
                            Math.Abs(kept[k].Y - v.Y) <= positionTolerance && Math.Abs(kept[k].Z - v.Z) <= positionTolerance).Take(1))
                        {
                            map[i] = k;
                        }
                    }
                }
                if (map[i] < 0)
                {
                    map[i] = kept.Count;
                    kept.Add(v);
                    if (!grid.TryGetValue(key, out var list))
                    {
                        grid[key] = list = new List<int>();
                    }
                    list.Add(map[i]);
                }
            }

            var indices = new List<int>();
            for (int i = 0; i + 2 < Indices.Count; i += 3)
            {
                int a = map[Indices[i]], b = map[Indices[i + 1]], c = map[Indices[i + 2]];
                if (a != b && b != c && a != c)
                {
                    indices.AddRange(new[] { a, b, c });
                }
            }
            var used = indices.Distinct().OrderBy(i => i).ToList();
            var renumber = used.Select((old, index) => (old, index)).ToDictionary(p => p.old, p => p.index);
            int removed = Vertices.Count - used.Count;
            Vertices = used.Select(i => kept[i]).ToList();
            Indices = indices.Select(i => renumber[i]).ToList();
            return removed;
        }

        public void Transform(Matrix44F matrix)
        {
            for (int i = 0; i < Vertices.Count; i++)
            {
                Vertices[i] = matrix.TransformPosition(Vertices[i]);
            }
        }

        public TriangleMesh Clone() => new TriangleMesh { Vertices = new List<Vector3F>(Vertices), Indices = new List<int>(Indices) };
    }
}
