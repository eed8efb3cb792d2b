/*
 * A read-only view over an IObservableList. Reads go to the source, each mutating member throws
 * NotSupportedException, and the source's CollectionChanged events are raised again with this view
 * as sender. CollectionChangedEventManager holds the subscription weakly, so the source does not
 * keep the view alive. Dispose removes the listener.
 */
#nullable disable
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows;

namespace DALSARIO.Library.Mvvm.DataStructures
{
	public class ReadOnlyObservableList<T> : IObservableList<T>, IList<T>, ICollection<T>, IEnumerable<T>, IEnumerable, INotifyCollectionChanged, IWeakEventListener, IDisposable
	{
		private readonly IObservableList<T> _source;
		private bool _isDisposed;

		public ReadOnlyObservableList(IObservableList<T> source)
		{
			this._source = source;
			CollectionChangedEventManager.AddListener(source, this);
		}

		public int IndexOf(T item) => this._source.IndexOf(item);

		public void Insert(int index, T item) => throw new NotSupportedException();

		public void RemoveAt(int index) => throw new NotSupportedException();

		public T this[int index] 
		{
			get => this._source[index];
			// Reading goes through to the source; assignment is refused like every other mutation.
			set => throw new NotSupportedException();
		}

		public void Add(T item) => throw new NotSupportedException();

		public void Clear() => throw new NotSupportedException();

		public bool Contains(T item) => this._source.Contains(item);

		public void CopyTo(T[] array, int arrayIndex) => this._source.CopyTo(array, arrayIndex);

		public int Count => this._source.Count;

		/// <summary>
		/// Always reports read-only, even though the source itself may be writable.
		/// </summary>
		public bool IsReadOnly => true;

		public bool Remove(T item) => throw new NotSupportedException();

		public IEnumerator<T> GetEnumerator() => this._source.GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => this._source.GetEnumerator();

		public event NotifyCollectionChangedEventHandler CollectionChanged;

		/// <summary>
		/// The event args are passed on unchanged; only the sender becomes this view. Returning
		/// true tells the manager the event was handled.
		/// </summary>
		public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
		{
			NotifyCollectionChangedEventHandler collectionChanged = this.CollectionChanged;
			if (collectionChanged != null)
				collectionChanged(this, (NotifyCollectionChangedEventArgs) e);
			return true;
		}

		/// <summary>
		/// Disposal is recorded once, and later calls do nothing.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (this._isDisposed)
				return;
			if (disposing)
				CollectionChangedEventManager.RemoveListener(this._source, this);
			this._isDisposed = true;
		}

		~ReadOnlyObservableList() => this.Dispose(false);

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
