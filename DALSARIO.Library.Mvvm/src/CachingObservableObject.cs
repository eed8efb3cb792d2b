/*
 * Caches values computed by getter functions, one per property name, and evicts an entry whenever
 * a change notification for that name reaches the OnMyPropertyChanged hook, so the next read
 * recomputes it. Silenced names never reach the hook and keep their entry. Cached IDisposable
 * values are disposed with the object.
 */
using System;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;

namespace DALSARIO.Library.Mvvm
{
    public class CachingObservableObject : ObservableObject
    {
        private readonly ConcurrentDictionary<string, object>
            _cachedValues = new ConcurrentDictionary<string, object>();

        private bool _isDisposed;

        public CachingObservableObject()
        {
        }

        protected override void OnMyPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var unused = new object();
            _cachedValues.TryRemove(e.PropertyName, out unused);
        }

        protected override void Dispose(bool disposing)
        {
            if (_isDisposed)
                return;

            if (disposing)
            {
                // Cached values are disposed only on explicit Dispose, not from the finalizer
                // path.
                foreach (var cachedValue in _cachedValues.Values)
                    (cachedValue as IDisposable)?.Dispose();
            }

            base.Dispose(disposing);
            _isDisposed = true;
        }

        /// <summary>
        /// The getter runs only on a miss, and a cached null still counts as a hit. Two threads
        /// missing at once may both run getter, and the last write wins.
        /// </summary>
        protected T GetCached<T>(Func<T> getter, [CallerMemberName] string property = null)
        {
            if (!_cachedValues.TryGetValue(property, out var value))
            {
                value = getter();
                _cachedValues[property] = value;
            }

            return (T) value;
        }
    }
}
