// Stand-in for VectorDraw's generic list (VectorDraw.Generics.vdArray): a plain list that keeps
// what is added. Own code written from the callers.
using System.Collections;
using System.Collections.Generic;

namespace VectorDraw.Generics
{
    public partial class vdArray<T> : IEnumerable<T>
    {
        protected List<T> items = new List<T>();

        public vdArray() { }
        public vdArray(IEnumerable<T> collection) { items.AddRange(collection); }

        public int Count => items.Count;

        public T this[int index]
        {
            get => items[index];
            set => items[index] = value;
        }

        public void Add(T item) => items.Add(item);
        public virtual void AddItem(T item) => items.Add(item);
        public void InsertAt(int index, T item) => items.Insert(index, item);
        public void RemoveAt(int index) => items.RemoveAt(index);
        public void RemoveAll() => items.Clear();

        public IEnumerator<T> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
