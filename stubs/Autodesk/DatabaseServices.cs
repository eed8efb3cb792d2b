// Stand-in for AutoCAD's drawing database (Autodesk.AutoCAD.DatabaseServices): an in-memory
// database of objects keyed by handle, with transactions that open the stored objects, symbol
// tables, dictionaries and records. Objects keep what the code sets and give it back; nothing is
// drawn and nothing is written in DWG format (SaveAs writes a plain list of the objects).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum OpenMode { ForRead, ForWrite, ForNotify }
    public enum DwgVersion { Current, Newest }
    public enum FileOpenMode { OpenForReadAndAllShare, OpenForReadAndReadShare, OpenForReadAndWriteNoShare }
    public enum DuplicateRecordCloning { Ignore, Replace, MangleName }
    public enum DxfCode { Text = 1, BlockName = 2, Int32 = 90, Real = 40 }
    public enum UnitsValue { Undefined = 0, Inches = 1, Feet = 2, Millimeters = 4, Centimeters = 5, Meters = 6 }

    public struct Handle : IEquatable<Handle>
    {
        public Handle(long value) { Value = value; }
        public long Value { get; }
        public bool Equals(Handle other) => Value == other.Value;
        public override bool Equals(object obj) => obj is Handle h && Equals(h);
        public override int GetHashCode() => Value.GetHashCode();
        public static bool operator ==(Handle a, Handle b) => a.Value == b.Value;
        public static bool operator !=(Handle a, Handle b) => a.Value != b.Value;
        public override string ToString() => Value.ToString("X");
    }

    public struct ObjectId : IEquatable<ObjectId>
    {
        internal ObjectId(Database database, Handle handle) { Database = database; Handle = handle; }
        public static ObjectId Null => default;
        public Database Database { get; }
        public Handle Handle { get; }
        public bool IsNull => Database == null;
        public bool IsErased => Database != null && Database.Find(Handle)?.IsErased != false;
        public DBObject GetObject(OpenMode mode) => Database?.Find(Handle);
        public bool Equals(ObjectId other) => Database == other.Database && Handle == other.Handle;
        public override bool Equals(object obj) => obj is ObjectId id && Equals(id);
        public override int GetHashCode() => Handle.GetHashCode();
        public static bool operator ==(ObjectId a, ObjectId b) => a.Equals(b);
        public static bool operator !=(ObjectId a, ObjectId b) => !a.Equals(b);
        public override string ToString() => IsNull ? "(null)" : "(" + Handle + ")";
    }

    public class ObjectIdCollection : List<ObjectId>
    {
        public ObjectIdCollection() { }
        public ObjectIdCollection(IEnumerable<ObjectId> ids) : base(ids) { }
    }

    public class DBObject : IDisposable
    {
        public ObjectId ObjectId { get; internal set; }
        public ObjectId Id => ObjectId;
        public Handle Handle => ObjectId.Handle;
        public Database Database => ObjectId.Database;
        public ObjectId OwnerId { get; set; }
        public bool IsErased { get; private set; }
        public ObjectId ExtensionDictionary { get; private set; }
        public ResultBuffer XData { get; set; }

        public void Erase() { IsErased = true; }
        public void Erase(bool erasing) { IsErased = erasing; }
        /// <summary>
        /// This stub has an empty body here. AutoCAD switches an object opened for read to open for
        /// write.
        /// </summary>
        public void UpgradeOpen() { }

        public void CreateExtensionDictionary()
        {
            if (ExtensionDictionary.IsNull)
                ExtensionDictionary = Database.Add(new DBDictionary { OwnerId = ObjectId });
        }

        public void Dispose() { }
    }

    public class Entity : DBObject
    {
        public string Layer { get; set; } = "0";
        public bool IsHighlighted { get; private set; }
        public Matrix3d Transform { get; private set; } = Matrix3d.Identity;
        /// <summary>
        /// This stub has an empty body here. AutoCAD sets the layer, color, linetype and similar
        /// properties from the database's current settings.
        /// </summary>
        public void SetDatabaseDefaults() { }
        public void Highlight() { IsHighlighted = true; }
        public void Unhighlight() { IsHighlighted = false; }
        public virtual void TransformBy(Matrix3d matrix) { Transform = matrix * Transform; }
    }

    public class TransactionManager
    {
        private readonly Database _database;
        internal TransactionManager(Database database) { _database = database; }
        public Transaction StartTransaction() => new Transaction(_database);
        public OpenCloseTransaction StartOpenCloseTransaction() => new OpenCloseTransaction(_database);
    }

    /// <summary>Opens stored objects; new objects are added to the database when they are registered.</summary>
    public class Transaction : IDisposable
    {
        internal Transaction(Database database) { Database = database; }
        protected Database Database { get; }
        public bool IsCommitted { get; private set; }

        public DBObject GetObject(ObjectId id, OpenMode mode) => GetObject(id, mode, false);

        /// <summary>
        /// The open mode is ignored in this stub, so an object opened for read can still be
        /// changed. AutoCAD throws eNotOpenForWrite on such a change.
        /// </summary>
        public DBObject GetObject(ObjectId id, OpenMode mode, bool openErased)
        {
            var db = id.Database ?? throw new Runtime.Exception("eNullObjectId");
            var obj = db.Find(id.Handle) ?? throw new Runtime.Exception("eUnknownHandle");
            if (obj.IsErased && !openErased) throw new Runtime.Exception("eWasErased");
            return obj;
        }

        public void AddNewlyCreatedDBObject(DBObject obj, bool add)
        {
            if (add && obj.ObjectId.IsNull)
                Database.Add(obj);
        }

        public void Commit() { IsCommitted = true; }
        /// <summary>
        /// Disposing does nothing in this stub, so changes stay even without Commit. AutoCAD aborts
        /// an uncommitted transaction on dispose and rolls its changes back.
        /// </summary>
        public void Dispose() { }
    }

    public class OpenCloseTransaction : Transaction
    {
        internal OpenCloseTransaction(Database database) : base(database) { }
    }

    /// <summary>The in-memory drawing database.</summary>
    public class Database : IDisposable
    {
        private readonly Dictionary<long, DBObject> _objects = new Dictionary<long, DBObject>();
        private long _nextHandle = 0x100;

        public Database() : this(true, false) { }

        public Database(bool buildDefaultDrawing, bool noDocument)
        {
            TransactionManager = new TransactionManager(this);
            var blocks = new BlockTable();
            BlockTableId = Add(blocks);
            blocks.Add(new BlockTableRecord { Name = BlockTableRecord.ModelSpace });
            LayerTableId = Add(new LayerTable());
            ((LayerTable)Find(LayerTableId.Handle)).Add(new LayerTableRecord { Name = "0" });
            var viewports = new ViewportTable();
            ViewportTableId = Add(viewports);
            var active = new ViewportTableRecord { Name = "*Active" };
            viewports.Add(active);
            VisualStyleDictionaryId = Add(new DBDictionary());
            var style = new DBVisualStyle { Name = "2D Wireframe" };
            ((DBDictionary)Find(VisualStyleDictionaryId.Handle)).SetAt(style.Name, style);
            active.VisualStyleId = style.ObjectId;
        }

        public TransactionManager TransactionManager { get; }
        public ObjectId BlockTableId { get; }
        public ObjectId LayerTableId { get; }
        public ObjectId ViewportTableId { get; }
        public ObjectId VisualStyleDictionaryId { get; }
        public string Filename { get; private set; } = string.Empty;
        public object SecurityParameters => null;
        public UnitsValue Insunits { get; set; } = UnitsValue.Meters;

        /// <summary>Every live object, in the order they were added.</summary>
        public IEnumerable<DBObject> Objects => _objects.Values.Where(o => !o.IsErased);

        /// <summary>Gives the object a handle and stores it.</summary>
        public ObjectId Add(DBObject obj)
        {
            obj.ObjectId = new ObjectId(this, new Handle(_nextHandle++));
            _objects[obj.Handle.Value] = obj;
            return obj.ObjectId;
        }

        internal DBObject Find(Handle handle) => _objects.TryGetValue(handle.Value, out var o) ? o : null;

        public bool TryGetObjectId(Handle handle, out ObjectId id)
        {
            id = _objects.ContainsKey(handle.Value) ? new ObjectId(this, handle) : ObjectId.Null;
            return !id.IsNull;
        }

        public ObjectId GetObjectId(bool createIfNotFound, Handle handle, int identifier)
        {
            if (TryGetObjectId(handle, out var id)) return id;
            throw new Runtime.Exception("eUnknownHandle");
        }

        /// <summary>Writes a plain text list of the live objects (no DWG format).</summary>
        public void SaveAs(string fileName, DwgVersion version)
        {
            File.WriteAllLines(fileName, Objects.Select(o => o.Handle + " " + o.GetType().Name + " " + (o as INamed)?.Name));
            Filename = fileName;
        }

        public void SaveAs(string fileName, bool bBakAndRename, DwgVersion version, object security) => SaveAs(fileName, version);

        /// <summary>Reads a drawing that the host keeps in memory under that path (see Databases).</summary>
        public void ReadDwgFile(string fileName, FileOpenMode mode, bool allowCPConversion, string password)
        {
            if (!Files.TryGetValue(fileName, out var source))
                throw new Runtime.Exception("eFileNotFound");
            foreach (var pair in source._objects) if (!_objects.ContainsKey(pair.Key)) _objects[pair.Key] = pair.Value;
            Filename = fileName;
        }

        /// <summary>A new database holding this one's objects, as a WBLOCK of the whole drawing.</summary>
        public Database Wblock()
        {
            var copy = new Database(false, true);
            copy._objects.Clear();
            foreach (var pair in _objects) copy._objects[pair.Key] = pair.Value;
            return copy;
        }

        /// <summary>Drawings that the host has "on disk", by path, for ReadDwgFile.</summary>
        public static Dictionary<string, Database> Files { get; } = new Dictionary<string, Database>();

        /// <summary>Copies the entities into the owner block of this database, filling the id map.</summary>
        public void WblockCloneObjects(ObjectIdCollection ids, ObjectId owner, IdMapping idMap, DuplicateRecordCloning cloning, bool deferTranslation)
        {
            var target = (BlockTableRecord)owner.Database.Find(owner.Handle);
            foreach (var id in ids)
            {
                var source = Find(id.Handle);
                var copy = (DBObject)source.GetType().GetMethod("MemberwiseClone", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(source, null);
                copy.ObjectId = ObjectId.Null;
                var newId = target.AppendEntity((Entity)copy);
                idMap.Add(new IdPair(id, newId, true));
            }
        }

        public void Dispose() { }
    }

    internal interface INamed { string Name { get; } }

    public class HostApplicationServices
    {
        public static Database WorkingDatabase { get; set; }
    }

    public struct IdPair
    {
        public IdPair(ObjectId key, ObjectId value, bool isCloned) { Key = key; Value = value; IsCloned = isCloned; }
        public ObjectId Key { get; }
        public ObjectId Value { get; }
        public bool IsCloned { get; }
    }

    public class IdMapping : IEnumerable<IdPair>, IDisposable
    {
        private readonly List<IdPair> _pairs = new List<IdPair>();
        public void Add(IdPair pair) => _pairs.Add(pair);
        public IEnumerator<IdPair> GetEnumerator() => _pairs.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        public void Dispose() { }
    }

    /// <summary>A named table of records; enumerating gives the record ids.</summary>
    public abstract class SymbolTable : DBObject, IEnumerable
    {
        private readonly Dictionary<string, ObjectId> _records = new Dictionary<string, ObjectId>(StringComparer.OrdinalIgnoreCase);
        public bool Has(string name) => _records.ContainsKey(name);
        public ObjectId this[string name] => _records.TryGetValue(name, out var id) ? id : throw new Runtime.Exception("eKeyNotFound");

        public ObjectId Add(SymbolTableRecord record)
        {
            var id = record.ObjectId.IsNull ? Database.Add(record) : record.ObjectId;
            record.OwnerId = ObjectId;
            _records[record.Name] = id;
            return id;
        }

        public IEnumerator GetEnumerator() => _records.Values.Where(id => !id.IsErased).GetEnumerator();
    }

    public abstract class SymbolTableRecord : DBObject, INamed
    {
        public string Name { get; set; }
    }

    public class BlockTable : SymbolTable { }
    public class LayerTable : SymbolTable { }
    public class ViewportTable : SymbolTable { }

    public class BlockTableRecord : SymbolTableRecord, IEnumerable
    {
        public const string ModelSpace = "*Model_Space";
        private readonly List<ObjectId> _entities = new List<ObjectId>();

        public ObjectId AppendEntity(Entity entity)
        {
            var id = entity.ObjectId.IsNull ? Database.Add(entity) : entity.ObjectId;
            entity.OwnerId = ObjectId;
            _entities.Add(id);
            return id;
        }

        public IEnumerator GetEnumerator() => _entities.Where(id => !id.IsErased).ToList().GetEnumerator();
    }

    public class LayerTableRecord : SymbolTableRecord
    {
        public bool IsOff { get; set; }
    }

    public class ViewportTableRecord : SymbolTableRecord
    {
        public ObjectId VisualStyleId { get; set; }
    }

    public class ViewTableRecord : SymbolTableRecord
    {
        public Vector3d ViewDirection { get; set; } = new Vector3d(0, 0, 1);
        public Point3d Target { get; set; }
        public double ViewTwist { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public Point2d CenterPoint { get; set; }
    }

    public class DBVisualStyle : DBObject, INamed
    {
        public string Name { get; set; }
    }

    public class DBDictionary : DBObject, IEnumerable
    {
        private readonly Dictionary<string, ObjectId> _entries = new Dictionary<string, ObjectId>(StringComparer.OrdinalIgnoreCase);
        public bool Contains(string key) => _entries.ContainsKey(key);
        public ObjectId this[string key] => GetAt(key);
        public ObjectId GetAt(string key) => _entries.TryGetValue(key, out var id) ? id : throw new Runtime.Exception("eKeyNotFound");

        public ObjectId SetAt(string key, DBObject value)
        {
            var id = value.ObjectId.IsNull ? Database.Add(value) : value.ObjectId;
            value.OwnerId = ObjectId;
            _entries[key] = id;
            return id;
        }

        public IEnumerator GetEnumerator() => _entries.GetEnumerator();
    }

    public struct TypedValue
    {
        public TypedValue(int typeCode, object value = null) { TypeCode = (short)typeCode; Value = value; }
        public short TypeCode { get; }
        public object Value { get; }
    }

    public class ResultBuffer : IEnumerable<TypedValue>, IDisposable
    {
        private readonly List<TypedValue> _values;
        public ResultBuffer(params TypedValue[] values) { _values = values.ToList(); }
        public TypedValue[] AsArray() => _values.ToArray();
        public IEnumerator<TypedValue> GetEnumerator() => _values.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        public void Dispose() { }
    }

    public class Xrecord : DBObject
    {
        public ResultBuffer Data { get; set; }
    }

    public class Polyline : Entity
    {
    }

    public class BlockReference : Entity
    {
        public string Name { get; set; }
    }

    public static class UnitsConverter
    {
        private static double Millimetres(UnitsValue u) =>
            u == UnitsValue.Inches ? 25.4 : u == UnitsValue.Feet ? 304.8 : u == UnitsValue.Millimeters ? 1 : u == UnitsValue.Centimeters ? 10 : u == UnitsValue.Meters ? 1000 : 1;

        /// <summary>The factor from one insertion unit to another; an undefined unit gives 1.</summary>
        public static double GetConversionFactor(UnitsValue from, UnitsValue to) =>
            from == UnitsValue.Undefined || to == UnitsValue.Undefined ? 1 : Millimetres(from) / Millimetres(to);
    }

    public class Face : Entity
    {
        public Face(Point3d p1, Point3d p2, Point3d p3, bool e1, bool e2, bool e3, bool e4) : this(p1, p2, p3, p3, e1, e2, e3, e4) { }
        /// <summary>
        /// The edge visibility flags are ignored in this stub, unlike AutoCAD's Face, which keeps
        /// one for each edge.
        /// </summary>
        public Face(Point3d p1, Point3d p2, Point3d p3, Point3d p4, bool e1, bool e2, bool e3, bool e4)
        {
            Vertices = new[] { p1, p2, p3, p4 };
        }
        public Point3d[] Vertices { get; }
    }

    public class PolyFaceMeshVertex : Entity
    {
        public PolyFaceMeshVertex(Point3d position) { Position = position; }
        public Point3d Position { get; set; }
    }

    public class FaceRecord : Entity
    {
        public FaceRecord(short v1, short v2, short v3, short v4) { VertexIndices = new[] { v1, v2, v3, v4 }; }
        public short[] VertexIndices { get; }
    }

    public class PolyFaceMesh : Entity
    {
        public List<PolyFaceMeshVertex> Vertices { get; } = new List<PolyFaceMeshVertex>();
        public List<FaceRecord> Faces { get; } = new List<FaceRecord>();
        /// <summary>
        /// The vertex gets no handle in this stub, so the id returned is null. AutoCAD adds the
        /// vertex to the database and returns its new id.
        /// </summary>
        public ObjectId AppendVertex(PolyFaceMeshVertex vertex) { Vertices.Add(vertex); return vertex.ObjectId; }
        public ObjectId AppendFaceRecord(FaceRecord face) { Faces.Add(face); return face.ObjectId; }
    }
}
