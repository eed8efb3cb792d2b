using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.Utilities;

namespace DALSARIO.Road.Data.Entities
{
    /// <summary>
    /// A read-only view over a live list: reads pass to the source and every mutator throws
    /// NotSupportedException.
    /// </summary>
    public class ReadOnlyObservableList<T> : IObservableList<T>, IWeakEventListener
    {
        private readonly IObservableList<T> _source;

        public ReadOnlyObservableList( IObservableList<T> source )
        {
            _source = source;
            // The weak listener lets the source hold no strong reference to this view, so the view
            // can be collected while the source lives on.
            CollectionChangedEventManager.AddListener( source, this );
        }

        #region IObservableList<T> Members

        public int IndexOf( T item )
        {
            return _source.IndexOf( item );
        }

        public void Insert( int index, T item )
        {
            throw new NotSupportedException();
        }

        public void RemoveAt( int index )
        {
            throw new NotSupportedException();
        }

        public T this[ int index ]
        {
            get { return _source[ index ]; }
            set { throw new NotSupportedException(); }
        }

        #endregion

        #region ICollection<T> Members

        public void Add( T item )
        {
            throw new NotSupportedException();
        }

        public void Clear()
        {
            throw new NotSupportedException();
        }

        public bool Contains( T item )
        {
            return _source.Contains( item );
        }

        public void CopyTo( T[] array, int arrayIndex )
        {
            _source.CopyTo( array, arrayIndex );
        }

        public int Count => _source.Count;

        public bool IsReadOnly => true;

        public bool Remove( T item )
        {
            throw new NotSupportedException();
        }

        #endregion

        #region IEnumerable<T> Members

        public IEnumerator<T> GetEnumerator()
        {
            return _source.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _source.GetEnumerator();
        }

        #endregion

        #region INotifyCollectionChanged Members

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// Receives events from the centralized event manager.
        /// </summary>
        /// <param name="managerType">The type of the <see cref="T:System.Windows.WeakEventManager"/> calling this method.</param>
        /// <param name="sender">Object that originated the event.</param>
        /// <param name="e">Event data.</param>
        /// <returns>
        /// true if the listener handled the event. It is considered an error by the <see cref="T:System.Windows.WeakEventManager"/> handling in WPF to register a listener for an event that the listener does not handle. Regardless, the method should return false if it receives an event that it does not recognize or handle.
        /// </returns>
        public bool ReceiveWeakEvent( Type managerType, object sender, EventArgs e )
        {
            CollectionChanged?.Invoke( this, (NotifyCollectionChangedEventArgs) e );
            return true;
        }

        #endregion


    }
}
