// Stand-in for VectorDraw's document collections (VectorDraw.Professional.vdCollections): lists that
// keep their items in order, tie added items to the collection's document, and find named items by
// name (ignoring case). Own code written from the callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;

namespace VectorDraw.Professional.vdCollections
{
    public abstract class vdCollection<T> : vdPrimary, IEnumerable<T> where T : class
    {
        protected readonly List<T> items = new List<T>();

        public int Count => items.Count;

        public T this[int index]
        {
            get => index >= 0 && index < items.Count ? items[index] : null;
            set => items[index] = value;
        }

        /// <summary>Adds the item (once) and ties it to this collection's document.</summary>
        public virtual bool AddItem(T item)
        {
            if (item == null || items.Contains(item)) return false;
            items.Add(item);
            Adopt(item);
            return true;
        }

        public void InsertAt(int index, T item)
        {
            items.Insert(index, item);
            Adopt(item);
        }

        protected void Adopt(T item)
        {
            if (item is vdPrimary p)
            {
                p.Owner = this;
                if (p.Document == null && Document != null) p.SetUnRegisterDocument(Document);
            }
        }

        public bool RemoveItem(T item) => items.Remove(item);
        public void RemoveAt(int index) { if (index >= 0 && index < items.Count) items.RemoveAt(index); }
        public virtual void RemoveAll() => items.Clear();
        public bool FindItem(T item) => items.Contains(item);
        public int GetObjectRealPosition(T item) => items.IndexOf(item);
        public Array GetNotDeletedItems() => items.Where(i => !(i is vdPrimary p) || !p.Deleted).ToArray();

        /// <summary>Moves the item to the end (toBack) or to the start of the list.</summary>
        public void ChangeOrder(T item, bool toBack)
        {
            if (!items.Remove(item)) return;
            if (toBack) items.Add(item); else items.Insert(0, item);
        }

        /// <summary>Swaps two items in place; false when either is not in the list.</summary>
        public bool swap(T source, T destination)
        {
            int i = items.IndexOf(source), j = items.IndexOf(destination);
            if (i < 0 || j < 0) return false;
            items[i] = destination;
            items[j] = source;
            return true;
        }

        protected override void OnDocumentSelected(vdDocument document)
        {
            foreach (var item in items)
                if (item is vdPrimary p && p.Document == null) p.SetUnRegisterDocument(document);
        }

        public IEnumerator<T> GetEnumerator() => items.ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>A document table whose items have unique names.</summary>
    public abstract class vdNamedCollection<T> : vdCollection<T> where T : vdPrimary
    {
        /// <summary>The name of the item that every document has (the table's standard item).</summary>
        internal virtual string DefaultName => "STANDARD";

        public T FindName(string name) => name == null ? null : items.FirstOrDefault(i => string.Equals(((INamedItem)i).Name, name, StringComparison.OrdinalIgnoreCase));

        public T this[string name] => FindName(name);

        /// <summary>The item of that name: the one already there, or a new one added to the table.</summary>
        public virtual T Add(string name)
        {
            var found = FindName(name);
            if (found != null) return found;
            var item = (T)Activator.CreateInstance(typeof(T), true);
            ((INamedItem)item).Name = name;
            AddItem(item);
            return item;
        }

        public T Standard => FindName(DefaultName) ?? Add(DefaultName);

        public bool IsDefault(T item) => item != null && string.Equals(((INamedItem)item).Name, DefaultName, StringComparison.OrdinalIgnoreCase);

        public void EnsureDefaults() => _ = Standard;
        public void InitDefaults(vdDocument doc) { SetUnRegisterDocument(doc); EnsureDefaults(); }

        /// <summary>prefix followed by the first number that no item's name has yet.</summary>
        public string getUniqueTableName(string prefix)
        {
            for (int i = 0; ; i++)
                if (FindName(prefix + i) == null) return prefix + i;
        }

        /// <summary>Removes the items that no figure of the document refers to (the standard one stays); the count removed.</summary>
        public int Purge()
        {
            var unused = items.Where(i => !IsDefault(i) && (Document == null || !Document.IsReferenced(i))).ToList();
            foreach (var i in unused) items.Remove(i);
            return unused.Count;
        }

        /// <summary>Adds a copy of an item from another document, or returns the one of that name here.</summary>
        public T InsertCopyOf(T item)
        {
            if (item == null) return null;
            var found = FindName(((INamedItem)item).Name);
            if (found != null) return found;
            var copy = (T)item.Clone(Document);
            AddItem(copy);
            return copy;
        }
    }
}
