// Stand-in for VectorDraw's base of every document object (VectorDraw.Professional.vdObjects.vdPrimary):
// it keeps what the code sets and gives it back; nothing is drawn. Own code written from the callers.
using System;
using System.Linq;
using System.Reflection;
using VectorDraw.Geometry;
using VectorDraw.Professional.UndoRedo;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Serialize;

namespace VectorDraw.Professional.vdObjects
{
    public abstract class vdPrimary : vdBaseObject
    {
        private static int lastId;
        private vdXProperties xProperties;

        protected vdPrimary() { Id = System.Threading.Interlocked.Increment(ref lastId); }

        /// <summary>The document the object belongs to; null until one is set.</summary>
        public vdDocument Document { get; private set; }
        /// <summary>The collection (or object) that holds this one.</summary>
        public vdPrimary Owner { get; set; }
        public bool Deleted { get; set; }
        public vdHandle Handle { get; internal set; } = new vdHandle();
        public int Id { get; }
        public string Label { get; set; }
        public AUnits aunits { get; set; }
        public LUnits lunits { get; set; }

        /// <summary>The name of the object's type, as the file formats write it.</summary>
        public virtual string _TypeName => GetType().Name;

        public vdXProperties XProperties => xProperties ?? (xProperties = new vdXProperties());

        /// <summary>The document's undo history, or a detached one when there is no document.</summary>
        public ModificationHistory UndoHistory => Document != null ? Document.UndoHistory : detachedHistory ?? (detachedHistory = new ModificationHistory());
        private ModificationHistory detachedHistory;

        /// <summary>Ties the object to a document without adding it to any of its collections.</summary>
        public bool SetUnRegisterDocument(vdDocument document)
        {
            if (Document == document) return true;
            Document = document;
            OnDocumentSelected(document);
            return true;
        }

        protected virtual void OnDocumentSelected(vdDocument document) { }

        public virtual void InitializeProperties() { }
        /// <summary>Takes the document's active settings; plain objects have none to take.</summary>
        public virtual void setDocumentDefaults() { }
        public virtual void Update() { }

        /// <summary>Records a change in the undo history.</summary>
        public void AddHistory(string propertyName, object value) => UndoHistory.Add(this, propertyName, value);

        /// <summary>True when the change may go on (nothing here vetoes it).</summary>
        protected bool RaiseOnBeforeModify(string propertyName, object value) => true;
        protected void RaiseOnAfterModify(string propertyName) { }

        /// <summary>A new object of the same type, tied to doc, with this one's properties.</summary>
        public vdPrimary Clone(vdDocument doc)
        {
            var copy = (vdPrimary)Activator.CreateInstance(GetType(), true);
            copy.SetUnRegisterDocument(doc);
            copy.MatchProperties(this, doc);
            return copy;
        }

        /// <summary>
        /// Copies the settable properties that this stand-in declares from another object of a
        /// matching type; values that can be cloned are cloned.
        /// </summary>
        public virtual void MatchProperties(vdPrimary from, vdDocument thisdocument)
        {
            if (from == null || ReferenceEquals(from, this)) return;
            Label = from.Label;
            for (var type = GetType(); type != null && type != typeof(vdPrimary); type = type.BaseType)
            {
                if (type.Assembly != typeof(vdPrimary).Assembly || !type.IsInstanceOfType(from)) continue;
                foreach (var prop in type.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                {
                    if (!prop.CanRead || !prop.CanWrite || prop.GetIndexParameters().Length > 0 || prop.GetSetMethod() == null) continue;
                    var value = prop.GetValue(from);
                    prop.SetValue(this, value is ICloneable c && !(value is string) ? c.Clone() : value);
                }
            }
        }

        /// <summary>Writes the object's own fields (figures write their pen and layer).</summary>
        public virtual void Serialize(Serializer serializer) { }

        /// <summary>Reads one field back; true when the field was this object's.</summary>
        public virtual bool DeSerialize(DeSerializer deserializer, string fieldname, object value) => false;
    }

    /// <summary>The handle of a document object.</summary>
    public class vdHandle
    {
        private static long last;
        public vdHandle() { Value = (ulong)System.Threading.Interlocked.Increment(ref last); }
        public ulong Value { get; }
        public override string ToString() => Value.ToString("X");
    }
}
