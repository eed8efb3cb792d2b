// Stand-in for the Civil 3D managed API (Autodesk.Civil.*): the civil document with its settings
// and styles, gravity and pressure pipe networks with their parts, parts lists, part families and
// sizes, and TIN surfaces, all stored in the AutoCAD stand-in's database. Objects keep what the
// code sets and give it back; networks connect the parts they are told to; nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;
using Autodesk.Civil.Settings;

namespace Autodesk.Civil
{
    public class PointNotOnEntityException : System.Exception
    {
        public PointNotOnEntityException() : base("Point is not on the entity") { }
    }

    public enum PartType { Unknown, Pipe, Hydrant, PipeEndCap, Tee, Cross, Wye, Elbow, Valve }
}

namespace Autodesk.Civil.Settings
{
    public enum DrawingUnitType { Feet, Meters, Inches, Millimeters }

    public class SettingsUnitZone { public DrawingUnitType DrawingUnits { get; set; } = DrawingUnitType.Meters; }
    public class SettingsDrawing { public SettingsUnitZone UnitZoneSettings { get; } = new SettingsUnitZone(); }
    public class SettingsRoot { public SettingsDrawing DrawingSettings { get; } = new SettingsDrawing(); }
}

namespace Autodesk.Civil.ApplicationServices
{
    public class CivilDocument
    {
        private CivilDocument(Database database)
        {
            Database = database;
            Styles = new StylesRoot(database);
        }

        public Database Database { get; }
        public SettingsRoot Settings { get; } = new SettingsRoot();
        public StylesRoot Styles { get; }

        private ObjectIdCollection IdsOf<T>() => new ObjectIdCollection(Database.Objects.OfType<T>().Cast<AutoCAD.DatabaseServices.DBObject>().Select(o => o.ObjectId));
        public ObjectIdCollection GetSurfaceIds() => IdsOf<Surface>();
        public ObjectIdCollection GetPipeNetworkIds() => IdsOf<Network>();
        public ObjectIdCollection GetPressurePipeNetworkIds() => IdsOf<PressurePipeNetwork>();

        private static readonly Dictionary<Database, CivilDocument> Documents = new Dictionary<Database, CivilDocument>();

        public static CivilDocument GetCivilDocument(Database database)
        {
            if (!Documents.TryGetValue(database, out var doc))
                Documents[database] = doc = new CivilDocument(database);
            return doc;
        }
    }

    public static class CivilApplication
    {
        public static CivilDocument ActiveDocument =>
            CivilDocument.GetCivilDocument(AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database);
    }
}

namespace Autodesk.Civil.DatabaseServices
{
    public enum DomainType { Pipe, Structure, Storm = Pipe }
    public enum SweptShapeType { Circular, Rectangular, Egg, Elliptical }
    public enum ConnectorPositionType { Start, End }
    public enum PartContextType
    {
        PipeDiameter, PipeInnerDiameter, PipeOuterDiameter, MaterialThickness, ConduitSectionWidth, ConduitSectionHeight,
        PipeManning, PipeHazenWilliams, PipeInnerWidth, PipeInnerHeight
    }
    public enum PressurePartDomainType { Pipe, Fittings, Appurtenance }
    public enum PressurePartContextType { Diameter, Material }

    public class DBObject : AutoCAD.DatabaseServices.DBObject
    {
        public string Name { get; set; }
        public string Description { get; set; }
    }

    public class Entity : AutoCAD.DatabaseServices.Entity
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public ObjectId StyleId { get; set; }
    }

    /// <summary>One value of a part's data (a size field), with its units text.</summary>
    public class PartDataField
    {
        public PartDataField(PartContextType context, object value, string units = "mm") { Context = context; Value = value; Units = units; }
        public PartContextType Context { get; }
        public object Value { get; set; }
        public string Units { get; set; }
    }

    public class PartDataRecord
    {
        public List<PartDataField> Fields { get; } = new List<PartDataField>();

        public PartDataField GetDataFieldBy(PartContextType context) =>
            Fields.FirstOrDefault(f => f.Context == context) ?? throw new ArgumentException("No data field " + context);

        public PartDataRecord Set(PartContextType context, object value, string units = "mm")
        {
            Fields.RemoveAll(f => f.Context == context);
            Fields.Add(new PartDataField(context, value, units));
            return this;
        }

        internal PartDataRecord Clone()
        {
            var r = new PartDataRecord();
            foreach (var f in Fields) r.Fields.Add(new PartDataField(f.Context, f.Value, f.Units));
            return r;
        }
    }

    public abstract class Part : Entity
    {
        public ObjectId NetworkId { get; set; }
        public ObjectId PartFamilyId { get; set; }
        public ObjectId PartSizeId { get; set; }
        public string PartFamilyName => PartFamilyId.IsNull ? null : ((PartFamily)PartFamilyId.GetObject(OpenMode.ForRead)).Name;

        /// <summary>The size data, read from the part's size.</summary>
        public PartDataRecord PartData => PartSizeId.IsNull ? new PartDataRecord() : ((PartSize)PartSizeId.GetObject(OpenMode.ForRead)).SizeDataRecord;

        public void SwapPartFamilyAndSize(ObjectId familyId, ObjectId sizeId) { PartFamilyId = familyId; PartSizeId = sizeId; }
    }

    public class Structure : Part
    {
        public Point3d Position { get; set; }
        public double Rotation { get; set; }
        public int ConnectedPipesCount => Database.Objects.OfType<Pipe>().Count(p => p.StartStructureId == ObjectId || p.EndStructureId == ObjectId);
    }

    public class Pipe : Part
    {
        public Point3d StartPoint { get; set; }
        public Point3d EndPoint { get; set; }
        public ObjectId StartStructureId { get; private set; }
        public ObjectId EndStructureId { get; private set; }

        /// <summary>
        /// moveStructure is ignored in this stub. Civil 3D moves the structure to the pipe end when
        /// it is true.
        /// </summary>
        public void ConnectToStructure(ConnectorPositionType position, ObjectId structureId, bool moveStructure)
        {
            if (position == ConnectorPositionType.Start) StartStructureId = structureId; else EndStructureId = structureId;
        }

        public void Disconnect(ConnectorPositionType position)
        {
            if (position == ConnectorPositionType.Start) StartStructureId = ObjectId.Null; else EndStructureId = ObjectId.Null;
        }
    }

    /// <summary>A gravity pipe network: its pipes and structures are the database's parts that name it.</summary>
    public class Network : Entity
    {
        public ObjectId PartsListId { get; set; }
        public string PartsListName => PartsListId.IsNull ? null : ((PartsList)PartsListId.GetObject(OpenMode.ForRead)).Name;
        public ObjectId ReferenceSurfaceId { get; set; }

        private ObjectIdCollection Parts<T>() where T : Part =>
            new ObjectIdCollection(Database.Objects.OfType<T>().Where(p => p.NetworkId == ObjectId).Select(p => p.ObjectId));

        public ObjectIdCollection GetPipeIds() => Parts<Pipe>();
        public ObjectIdCollection GetStructureIds() => Parts<Structure>();

        public static ObjectId Create(ApplicationServices.CivilDocument document, ref string name) =>
            document.Database.Add(new Network { Name = name });

        /// <summary>
        /// applyRules is ignored in this stub. Civil 3D applies the network's part rules when it is
        /// true; the same holds for AddLinePipe.
        /// </summary>
        public void AddStructure(ObjectId familyId, ObjectId sizeId, Point3d location, double rotation, ref ObjectId structureId, bool applyRules)
        {
            structureId = Database.Add(new Structure { NetworkId = ObjectId, PartFamilyId = familyId, PartSizeId = sizeId, Position = location, Rotation = rotation });
        }

        public void AddLinePipe(ObjectId familyId, ObjectId sizeId, LineSegment3d line, ref ObjectId pipeId, bool applyRules)
        {
            pipeId = Database.Add(new Pipe { NetworkId = ObjectId, PartFamilyId = familyId, PartSizeId = sizeId, StartPoint = line.StartPoint, EndPoint = line.EndPoint });
        }
    }

    public class TinSurfaceVertex
    {
        public TinSurfaceVertex(Point3d location) { Location = location; }
        public Point3d Location { get; }
    }

    public class SurfaceException : System.Exception
    {
        public SurfaceException(string message) : base(message) { }
    }

    public class TinSurfaceEdge
    {
        public TinSurfaceEdge(TinSurfaceVertex v1, TinSurfaceVertex v2) { Vertex1 = v1; Vertex2 = v2; }
        /// <summary>Edges from a surface definition (such as poly face meshes) are locked.</summary>
        public bool IsLocked { get; internal set; }
        public override bool Equals(object obj) => obj is TinSurfaceEdge e && (e.Vertex1 == Vertex1 && e.Vertex2 == Vertex2 || e.Vertex1 == Vertex2 && e.Vertex2 == Vertex1);
        public override int GetHashCode() => Vertex1.GetHashCode() ^ Vertex2.GetHashCode();
        public TinSurfaceVertex Vertex1 { get; }
        public TinSurfaceVertex Vertex2 { get; }
    }

    public class TinSurfaceTriangle
    {
        public TinSurfaceTriangle(TinSurfaceVertex v1, TinSurfaceVertex v2, TinSurfaceVertex v3) { Vertex1 = v1; Vertex2 = v2; Vertex3 = v3; }
        public TinSurfaceVertex Vertex1 { get; }
        public TinSurfaceVertex Vertex2 { get; }
        public TinSurfaceVertex Vertex3 { get; }
        public bool IsValid { get; internal set; } = true;
        public bool IsLocked { get; internal set; }
        public TinSurfaceEdge Edge1 => new TinSurfaceEdge(Vertex1, Vertex2) { IsLocked = IsLocked };
        public TinSurfaceEdge Edge2 => new TinSurfaceEdge(Vertex2, Vertex3) { IsLocked = IsLocked };
        public TinSurfaceEdge Edge3 => new TinSurfaceEdge(Vertex3, Vertex1) { IsLocked = IsLocked };
    }

    public abstract class Surface : Entity
    {
        /// <summary>Elevation of the triangle under the point; off the surface it throws as the host does.</summary>
        public double FindElevationAtXY(double x, double y)
        {
            foreach (var t in TrianglesOf())
            {
                Point3d a = t.Vertex1.Location, b = t.Vertex2.Location, c = t.Vertex3.Location;
                double d = (b.Y - c.Y) * (a.X - c.X) + (c.X - b.X) * (a.Y - c.Y);
                if (d == 0) continue;
                double l1 = ((b.Y - c.Y) * (x - c.X) + (c.X - b.X) * (y - c.Y)) / d;
                double l2 = ((c.Y - a.Y) * (x - c.X) + (a.X - c.X) * (y - c.Y)) / d;
                double l3 = 1 - l1 - l2;
                if (l1 >= -1e-9 && l2 >= -1e-9 && l3 >= -1e-9) return l1 * a.Z + l2 * b.Z + l3 * c.Z;
            }
            throw new PointNotOnEntityException();
        }

        internal abstract IEnumerable<TinSurfaceTriangle> TrianglesOf();
    }

    public class SurfaceDefinitionDrawingObjects
    {
        internal List<(ObjectIdCollection Ids, bool ReverseNormals, string Description)> Added { get; } = new List<(ObjectIdCollection, bool, string)>();
        public void AddFromPolyFaces(ObjectIdCollection ids, bool reverseNormals, string description) => Added.Add((ids, reverseNormals, description));
    }

    /// <summary>A TIN surface: its vertices; triangles are kept as set by Rebuild from the vertices (a fan over their order) or from added poly face meshes.</summary>
    public class TinSurface : Surface
    {
        private readonly List<TinSurfaceVertex> _vertices = new List<TinSurfaceVertex>();
        private readonly List<TinSurfaceTriangle> _triangles = new List<TinSurfaceTriangle>();

        public static ObjectId Create(Database database, string name) => database.Add(new TinSurface { Name = name });

        public IReadOnlyList<TinSurfaceVertex> Vertices => _vertices;
        public IReadOnlyList<TinSurfaceTriangle> Triangles => _triangles;
        public SurfaceDefinitionDrawingObjects DrawingObjectsDefinition { get; } = new SurfaceDefinitionDrawingObjects();

        /// <summary>
        /// Only vertices are added in this stub. No triangles are formed, unlike a Civil 3D TIN
        /// surface, which triangulates the vertices it is given.
        /// </summary>
        public void AddVertices(Point3dCollection points) { foreach (var p in points) _vertices.Add(new TinSurfaceVertex(p)); }
        /// <summary>
        /// Triangles that use a deleted vertex are kept in this stub. Civil 3D retriangulates the
        /// surface instead.
        /// </summary>
        public void DeleteVertices(IEnumerable<TinSurfaceVertex> vertices) { foreach (var v in vertices.ToList()) _vertices.Remove(v); }

        private TinSurfaceVertex VertexAt(Point3d p)
        {
            var v = _vertices.FirstOrDefault(x => x.Location == p);
            if (v == null) _vertices.Add(v = new TinSurfaceVertex(p));
            return v;
        }

        public void AddTriangle(Point3d a, Point3d b, Point3d c, bool locked = false) =>
            _triangles.Add(new TinSurfaceTriangle(VertexAt(a), VertexAt(b), VertexAt(c)) { IsLocked = locked });

        /// <summary>Removes the triangles that use any of the edges.</summary>
        public void DeleteLines(IEnumerable<TinSurfaceEdge> edges)
        {
            var set = new HashSet<TinSurfaceEdge>(edges);
            _triangles.RemoveAll(t => set.Contains(t.Edge1) || set.Contains(t.Edge2) || set.Contains(t.Edge3));
        }

        /// <summary>Builds the triangles again from the poly face meshes added to the definition.</summary>
        public void Rebuild()
        {
            foreach (var (ids, _, _) in DrawingObjectsDefinition.Added)
                foreach (ObjectId id in ids)
                    if (id.GetObject(OpenMode.ForRead) is PolyFaceMesh mesh)
                        foreach (var f in mesh.Faces)
                            AddTriangle(mesh.Vertices[f.VertexIndices[0] - 1].Position, mesh.Vertices[f.VertexIndices[1] - 1].Position, mesh.Vertices[f.VertexIndices[2] - 1].Position, true);
            DrawingObjectsDefinition.Added.Clear();
        }

        internal override IEnumerable<TinSurfaceTriangle> TrianglesOf() => _triangles;
    }

    public class PressurePartSize
    {
        public PressurePartSize(string name, PartType type, double diameter, int portCount = 2, string units = "mm")
        {
            Name = name; PartType = type; PortCount = portCount;
            Properties[PressurePartContextType.Diameter] = diameter.ToString(System.Globalization.CultureInfo.CurrentCulture) + " " + units;
        }
        public string Name { get; }
        public PartType PartType { get; }
        public int PortCount { get; }
        public Dictionary<PressurePartContextType, object> Properties { get; } = new Dictionary<PressurePartContextType, object>();
        public object GetProperty(PressurePartContextType context) => Properties[context];
    }

    public class PressurePartList : DBObject
    {
        public Dictionary<PressurePartDomainType, List<PressurePartSize>> Parts { get; } = new Dictionary<PressurePartDomainType, List<PressurePartSize>>();
        public List<PressurePartSize> GetParts(PressurePartDomainType domain) => Parts.TryGetValue(domain, out var l) ? l.ToList() : new List<PressurePartSize>();
    }

    public abstract class PressurePart : Entity
    {
        public ObjectId NetworkId { get; set; }
        public PressurePartSize PartSize { get; set; }
        public PartType PartType => PartSize?.PartType ?? PartType.Unknown;
        public Point3d Position { get; set; }
        private readonly Dictionary<int, PressureConnection> _connections = new Dictionary<int, PressureConnection>();
        public int ConnectionCount => PartSize?.PortCount ?? 0;
        public PressureConnection GetConnectionAt(int port) => _connections.TryGetValue(port, out var c) ? c : new PressureConnection(ObjectId.Null, -1);

        public void ConnectToPipe(int port, ObjectId pipeId, int pipeEnd)
        {
            if (port >= ConnectionCount) throw new AutoCAD.Runtime.Exception("eInvalidIndex");
            _connections[port] = new PressureConnection(pipeId, pipeEnd);
            var pipe = (PressurePipe)pipeId.GetObject(OpenMode.ForWrite);
            if (pipeEnd == 0) pipe.StartPartId = ObjectId; else pipe.EndPartId = ObjectId;
        }

        public void DisconnectAt(int port) => _connections.Remove(port);
    }

    public struct PressureConnection
    {
        public PressureConnection(ObjectId connectedId, int connectedIndex) { ConnectedId = connectedId; ConnectedIndex = connectedIndex; }
        public ObjectId ConnectedId { get; }
        /// <summary>The pipe end joined at this port (0 start, 1 end); -1 when the port is open.</summary>
        public int ConnectedIndex { get; }
    }

    public class PressureFitting : PressurePart { }
    public class PressureAppurtenance : PressurePart { }

    public class PressurePipe : PressurePart
    {
        public Point3d StartPoint { get; set; }
        public Point3d EndPoint { get; set; }
        public double StartIL => StartPoint.Z - InnerDiameter / 2;
        public double EndIL => EndPoint.Z - InnerDiameter / 2;
        public double InnerDiameter { get; set; }
        public ObjectId StartPartId { get; set; }
        public ObjectId EndPartId { get; set; }
    }

    public class PressurePipeNetwork : Entity
    {
        public ObjectId PartsListId { get; set; }
        public string PartsListName => PartsListId.IsNull ? null : ((PressurePartList)PartsListId.GetObject(OpenMode.ForRead)).Name;
        public ObjectId ReferenceSurfaceId { get; set; }

        public static ObjectId Create(Database database, string name) => database.Add(new PressurePipeNetwork { Name = name });

        private ObjectIdCollection Parts<T>() where T : PressurePart =>
            new ObjectIdCollection(Database.Objects.OfType<T>().Where(p => p.NetworkId == ObjectId).Select(p => p.ObjectId));

        public ObjectIdCollection GetPipeIds() => Parts<PressurePipe>();
        public ObjectIdCollection GetFittingIds() => Parts<PressureFitting>();
        public ObjectIdCollection GetAppurtenanceIds() => Parts<PressureAppurtenance>();

        public ObjectId AddLinePipe(LineSegment3d line, PressurePartSize size)
        {
            double d = double.Parse(((string)size.GetProperty(PressurePartContextType.Diameter)).Split(' ')[0], System.Globalization.CultureInfo.InvariantCulture);
            return Database.Add(new PressurePipe { NetworkId = ObjectId, PartSize = size, StartPoint = line.StartPoint, EndPoint = line.EndPoint, InnerDiameter = d });
        }

        public ObjectId AddFitting(Point3d position, PressurePartSize size) =>
            Database.Add(new PressureFitting { NetworkId = ObjectId, PartSize = size, Position = position });
    }
}

namespace Autodesk.Civil.DatabaseServices.Styles
{
    public class PartSize : DatabaseServices.DBObject
    {
        public PartDataRecord SizeDataRecord { get; set; } = new PartDataRecord();
    }

    /// <summary>The data of a new size to add to a part family, starting from the family's first size.</summary>
    public class SizeFilterRecord
    {
        public SizeFilterRecord(PartFamily family)
        {
            Record = family.PartSizeCount > 0 ? ((PartSize)family[0].GetObject(OpenMode.ForRead)).SizeDataRecord.Clone() : new PartDataRecord();
        }

        public PartDataRecord Record { get; }

        public PartDataField GetParamByContextAndIndex(PartContextType context, int index)
        {
            var fields = Record.Fields.Where(f => f.Context == context).ToList();
            if (index < fields.Count) return fields[index];
            var field = new PartDataField(context, 0.0);
            Record.Fields.Add(field);
            return field;
        }
    }

    public class PartFamily : DatabaseServices.DBObject
    {
        private readonly List<ObjectId> _sizes = new List<ObjectId>();
        public DomainType Domain { get; set; } = DomainType.Pipe;
        public SweptShapeType SweptShape { get; set; } = SweptShapeType.Circular;
        public int PartSizeCount => _sizes.Count;
        public ObjectId this[int index] => _sizes[index];

        public ObjectId AddPartSize(PartDataRecord record, string name = null)
        {
            var size = new PartSize { SizeDataRecord = record, Name = name ?? Name + " " + (_sizes.Count + 1), OwnerId = ObjectId };
            var id = Database.Add(size);
            _sizes.Add(id);
            return id;
        }

        /// <summary>Adds a size; a record equal to an existing size is refused as the host does.</summary>
        public ObjectId AddPartSize(SizeFilterRecord record)
        {
            foreach (var id in _sizes)
            {
                var existing = ((PartSize)id.GetObject(OpenMode.ForRead)).SizeDataRecord.Fields;
                if (existing.Count == record.Record.Fields.Count && existing.All(f => record.Record.Fields.Any(g => g.Context == f.Context && Equals(g.Value, f.Value))))
                    throw new ArgumentException("The part size already exists");
            }
            return AddPartSize(record.Record);
        }
    }

    public class PartsList : DatabaseServices.DBObject
    {
        private readonly List<ObjectId> _families = new List<ObjectId>();

        public ObjectId AddPartFamily(PartFamily family)
        {
            var id = family.ObjectId.IsNull ? Database.Add(family) : family.ObjectId;
            family.OwnerId = ObjectId;
            _families.Add(id);
            return id;
        }

        public ObjectIdCollection GetPartFamilyIdsByDomain(DomainType domain) =>
            new ObjectIdCollection(_families.Where(id => ((PartFamily)id.GetObject(OpenMode.ForRead)).Domain == domain));
    }


    public class StyleCollectionBase : IEnumerable
    {
        private readonly Func<IEnumerable<ObjectId>> _ids;
        internal StyleCollectionBase(Func<IEnumerable<ObjectId>> ids) { _ids = ids; }
        public int Count => _ids().Count();
        public IEnumerator GetEnumerator() => _ids().GetEnumerator();
    }

    public class PressureFittingStyle : AutoCAD.DatabaseServices.DBObject
    {
        public string Name { get; set; }
    }

    public class StylesRoot
    {
        private readonly Database _database;
        internal StylesRoot(Database database) { _database = database; }
        private StyleCollectionBase Of<T>() => new StyleCollectionBase(() => _database.Objects.OfType<T>().Cast<AutoCAD.DatabaseServices.DBObject>().Select(o => o.ObjectId));
        public StyleCollectionBase PartsListSet => Of<PartsList>();
        public StyleCollectionBase GetPressurePartLists() => Of<PressurePartList>();
        public StyleCollectionBase GetPressureFittingStyles() => Of<PressureFittingStyle>();
    }

    public static class StylesRootPressurePipesExtension
    {
        private static StyleCollectionBase GetPressurePartLists(StylesRoot styles) => styles.GetPressurePartLists();
    }
}

