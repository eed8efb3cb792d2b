// Stand-in for devDept Eyeshot's file writers (devDept.Eyeshot.Translators): each writer is a work
// unit that writes the meshes of a design when it runs. STL and OBJ are written as ASCII files of
// the meshes' triangles; LAS gets the point cloud's points as text; the other formats are not
// written by the stand-in (their log says so).
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using devDept.Eyeshot.Control;
using devDept.Eyeshot.Entities;
using devDept.Serialization;

namespace devDept.Serialization
{
    public enum contentType { Geometry, GeometryAndTessellation, Tessellation }

    public enum serializationType { Binary, Xml }
}

namespace devDept.Eyeshot.Control
{
    public class DrawingDocument
    {
    }
}

namespace devDept.Eyeshot.Translators
{
    public class WriteParams
    {
        public WriteParams(Design design, bool selectedOnly, bool purge)
        {
            Design = design;
            SelectedOnly = selectedOnly;
        }

        public Design Design { get; }
        public bool SelectedOnly { get; }

        internal IEnumerable<Mesh> Meshes => Design.Entities.OfType<Mesh>().Where(m => !SelectedOnly || m.Selected);
    }

    public class WriteParamsWithMaterials : WriteParams
    {
        public WriteParamsWithMaterials(Design design, bool selectedOnly, bool purge) : base(design, selectedOnly, purge) { }
    }

    public class WriteParamsWithUnits : WriteParams
    {
        public WriteParamsWithUnits(Design design, bool selectedOnly, bool purge) : base(design, selectedOnly, purge) { }
    }

    public class WriteFileParams
    {
        public WriteFileParams(Document document, contentType content, serializationType serialization)
        {
            Document = document; Content = content; Serialization = serialization;
        }

        public Document Document { get; }
        public contentType Content { get; }
        public serializationType Serialization { get; }
    }

    public abstract class WriteFileAsync : devDept.WorkUnit
    {
        protected WriteFileAsync(string fileName) { FileName = fileName; }

        public string FileName { get; }

        public override void DoWork(BackgroundWorker worker, DoWorkEventArgs doWorkEventArgs)
        {
            var text = Write();
            if (text != null) File.WriteAllText(FileName, text);
            Log = text == null ? $"{GetType().Name}: not written by the stand-in" : $"{GetType().Name}: {FileName}";
        }

        /// <summary>The file's text, or null when the stand-in does not write this format.</summary>
        protected abstract string Write();

        protected static string F(double v) => v.ToString("R", CultureInfo.InvariantCulture);
    }

    /// <summary>ASCII STL: one facet per triangle.</summary>
    public class WriteSTL : WriteFileAsync
    {
        private readonly WriteParams _params;
        public WriteSTL(WriteParams data, string fileName) : base(fileName) { _params = data; }

        protected override string Write()
        {
            var sb = new StringBuilder("solid model\n");
            foreach (var mesh in _params.Meshes)
                foreach (var t in mesh.Triangles)
                {
                    var a = mesh.Vertices[t.V1]; var b = mesh.Vertices[t.V2]; var c = mesh.Vertices[t.V3];
                    var n = devDept.Geometry.Vector3D.Cross((b - a).AsVector, (c - a).AsVector).Normalized();
                    sb.Append($"facet normal {F(n.X)} {F(n.Y)} {F(n.Z)}\nouter loop\n");
                    foreach (var p in new[] { a, b, c }) sb.Append($"vertex {F(p.X)} {F(p.Y)} {F(p.Z)}\n");
                    sb.Append("endloop\nendfacet\n");
                }
            return sb.Append("endsolid model\n").ToString();
        }
    }

    /// <summary>Wavefront OBJ: the vertices of each mesh, then its faces (1-based).</summary>
    public class WriteOBJ : WriteFileAsync
    {
        private readonly WriteParams _params;
        public WriteOBJ(WriteParams data, string fileName) : base(fileName) { _params = data; }

        protected override string Write()
        {
            var sb = new StringBuilder();
            int offset = 1;
            foreach (var mesh in _params.Meshes)
            {
                foreach (var p in mesh.Vertices) sb.Append($"v {F(p.X)} {F(p.Y)} {F(p.Z)}\n");
                foreach (var t in mesh.Triangles) sb.Append($"f {t.V1 + offset} {t.V2 + offset} {t.V3 + offset}\n");
                offset += mesh.Vertices.Length;
            }
            return sb.ToString();
        }
    }

    /// <summary>The point cloud's points, one "x y z" a line.</summary>
    public class WriteLAS : WriteFileAsync
    {
        private readonly FastPointCloud _cloud;
        public WriteLAS(FastPointCloud cloud, string fileName) : base(fileName) { _cloud = cloud; }

        /// <summary>
        /// LAS is a binary format by its standard; here each point becomes a text line instead.
        /// </summary>
        protected override string Write() =>
            string.Concat(_cloud.Vertices.Select(p => $"{F(p.X)} {F(p.Y)} {F(p.Z)}\n"));
    }

    public class WriteIGES : WriteFileAsync
    {
        public WriteIGES(WriteParams data, string fileName) : base(fileName) { }
        protected override string Write() => null;
    }

    public class WriteSTEP : WriteFileAsync
    {
        public WriteSTEP(WriteParams data, string fileName) : base(fileName) { }
        protected override string Write() => null;
    }

    public class WriteWebGL : WriteFileAsync
    {
        public WriteWebGL(WriteParams data, Material material, string fileName) : base(fileName) { }
        protected override string Write() => null;
    }

    public class WriteXML : WriteFileAsync
    {
        public WriteXML(WriteParams data, string fileName) : base(fileName) { }
        protected override string Write() => null;
    }

    public class WriteFile : WriteFileAsync
    {
        public WriteFile(WriteFileParams data, string fileName) : base(fileName) { }
        protected override string Write() => null;
    }
}
