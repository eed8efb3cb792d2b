/*
 * Lets a caller listen to a property path on an INotifyPropertyChanged object without writing its
 * own binding class. AddListener wraps the object, the handler and the property names in a private
 * ManualBinding. ManualBinding holds the object only through a weak reference, builds a delegator
 * tree for the path, and passes its own Raise notifications to the caller's handler until it is
 * disposed.
 */
using System;
using System.ComponentModel;

namespace DALSARIO.Library.Mvvm.Bindings
{
    public static class INotifyPropertyChangedExtension
    {
        /// <summary>
        /// Each property is a child of the one before it, so (vm, h, "Customer", "Name") builds
        /// Object, then Customer, then Name. Dispose the returned object to stop listening.
        /// </summary>
        public static IDisposable AddListener(this INotifyPropertyChanged obj, PropertyChangedEventHandler handler, params string[] properties) {
            return new ManualBinding(obj, handler, properties);
        }

        private class ManualBinding : ObservableObject, IDisposable
        {
            private readonly WeakReference _refObject;

            private INotifyPropertyChanged Object
            {
                get {
                    if (!_refObject.IsAlive)
                    {
                        // Null once the target has been collected, and also when the target is not
                        // INotifyPropertyChanged.
                        return null;
                    }
                    return _refObject.Target as INotifyPropertyChanged;
                }
            }

            /// <summary>
            /// Always 0; only change notifications carrying this name matter, and
            /// MyPropertyChangedHandler passes them on.
            /// </summary>
            private int Raise => 0;

            private PropertyChangedEventHandler Handler { get; set; }
            public ManualBinding(INotifyPropertyChanged obj, PropertyChangedEventHandler handler, string[] properties)
            {
                _refObject = new WeakReference(obj);
                Handler = handler;
                var root = new DelegatorTree(nameof(Object));
                var before = root;
                foreach (var prop in properties)
                {
                    before = before.FindOrAddChild(prop);
                }
                CreateBinding(nameof(Raise), root);
                PropertyChanged += MyPropertyChangedHandler;
            }

            private bool _isDisposed;

            private void MyPropertyChangedHandler(object sender, PropertyChangedEventArgs e) {
                if (e.PropertyName == nameof(Raise) && Handler != null) {
                    Handler.Invoke(sender, e);
                }
            }

            /// <summary>
            /// Idempotent: after the first call unhooks the forwarding handler and runs the base
            /// disposal, later calls return at once.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                if (_isDisposed)
                {
                    return;
                }
                PropertyChanged -= MyPropertyChangedHandler;
                base.Dispose(disposing);
                _isDisposed = true;
            }
        }
    }
}
