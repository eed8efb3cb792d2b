/*
 * Stores property values in a name-keyed dictionary, raises BeforePropertyChanged with the
 * outgoing value, then PropertyChanged. Properties marked with Delegator name chains of other
 * properties. Each type's chains are merged once into a static tree, and every instance creates
 * one CustomPropertyBinding per branch. Each binding is handed an EventHandler whose Notify raises
 * PropertyChanged for the marked property. Reference-counted silencers suppress notifications for
 * a name within a scope, and Dispose releases the bindings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using DALSARIO.Library.Mvvm.Bindings;

namespace DALSARIO.Library.Mvvm
{
    public abstract partial class ObservableObject : INotifyPropertyChanged, IBeforePropertyChanged, IDisposable
    {
        private bool _isDisposed;

        [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
        protected partial class Delegator : Attribute
        {
            /// <summary>
            /// Path walked from the marked property: [Delegator("Item", "Name")] on Summary adds
            /// Summary -&gt; Item -&gt; Name to the type's tree.
            /// </summary>
            public string[] Properties { get; }

            public Delegator(params string[] properties)
            {
                Properties = properties;
            }

            [Obsolete("Not supported (yet?)")]
            public string[] Leafs { get; set; }
        }

        /// <summary>
        /// Holds the owning object only through a WeakReference, so a binding cannot keep it alive.
        /// Notify raises only while that target is still reachable.
        /// </summary>
        private class EventHandler : IEventHandler
        {
            private readonly Action<object, PropertyChangedEventArgs> _raise;

            public EventHandler(object obj, string property, Action<object, PropertyChangedEventArgs> raise)
            {
                _raise = raise;
                DelegatorObject = new WeakReference(obj);
                DelegatorProperty = property;
                // Computed once from the name hash and the object's identity hash, so it stays
                // stable after the weak target is collected.
                m_hashCode = DelegatorProperty.GetHashCode() ^ RuntimeHelpers.GetHashCode(obj);
            }

            public void Notify(EventArgs e)
            {
                object memberTarget = DelegatorObject.Target;
                if (DelegatorObject.IsAlive && memberTarget != null)
                {
                    _raise(memberTarget, new DelegatedPropertyChangedEventArgs(DelegatorProperty));
                }
            }

            public string DelegatorProperty { get; }
            public WeakReference DelegatorObject { get; }

            public override bool Equals(object obj)
            {
                var otherRef = obj as EventHandler;
                if (otherRef == null)
                    return false;
                if (this == otherRef)
                    return true;

                // Handlers with a collected target compare unequal unless they are the same
                // instance.
                if (!DelegatorObject.IsAlive || !otherRef.DelegatorObject.IsAlive)
                    return false;

                return DelegatorObject.Target == otherRef.DelegatorObject.Target && DelegatorProperty.Equals(otherRef.DelegatorProperty);
            }

            private readonly int m_hashCode;

            public override int GetHashCode()
            {
                return m_hashCode;
            }
        }


        /// <summary>
        /// Shared by all instances; InitDelegators serializes access by locking this dictionary.
        /// </summary>
        private static readonly Dictionary<Type, DelegatorTree> _delegatorDefinitions =
            new Dictionary<Type, DelegatorTree>();

        private static void InitDelegators(Type type)
        {
            lock( _delegatorDefinitions ) {
                if( _delegatorDefinitions.ContainsKey( type ) )
                    return;
                
                // The root is registered before scanning, so a type with no Delegator properties
                // still has an entry for CreateBindings to look up.
                _delegatorDefinitions.Add( type, new DelegatorTree( "<root>" ) );
                
                foreach( var property in Utilities.AllProperties( type ) ) {
                    var propertyName = property.Name;

                    // inherit: true also picks up Delegator attributes on overridden base
                    // properties.
                    var delegators = Attribute.GetCustomAttributes(property, typeof(Delegator), true).Cast<Delegator>();

                    if( delegators.Any() == false )
                        continue;

                    foreach( var selectedProperties in delegators.Select( d => d.Properties ).Distinct() ) {
                        // ok, let's create the tree for this
                        var tree = _delegatorDefinitions[type].FindOrAddChild( propertyName );

                        foreach( var selectedProperty in selectedProperties ) {
                            tree = tree.FindOrAddChild( selectedProperty );
                        }
                    }
                }
            }
        }


        public event BeforePropertyChangedEventHandler BeforePropertyChanged;

        private readonly List<CustomPropertyBinding> _lifetimeObjects = new List<CustomPropertyBinding>();

        protected ObservableObject()
        {
            // CreateBindings indexes the static dictionary by this type and would throw
            // KeyNotFoundException if this ran second. GetType() is the most derived type, so
            // subclass attributes count.
            InitDelegators(GetType());
            CreateBindings();
        }

        private void CreateBindings()
        {
            var type = GetType();
            // Each root child is one marked property. Each of its children starts a path and gets
            // its own binding, with its subtree passed along.
            foreach (var delegatorTree in _delegatorDefinitions[type].Children)
            {
                foreach (var innerTree in delegatorTree.Children)
                    CreateBinding(delegatorTree.PropertyName, innerTree);
            }
        }

        protected void CreateBinding(string property, DelegatorTree delegator)
        {
            var binding = new CustomPropertyBinding(this, delegator,
                new EventHandler(this, property, (observableObject, e) => ((ObservableObject) observableObject).RaisePropertyChanged(e)));
            _lifetimeObjects.Add(binding);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
        }

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            RaisePropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        private void RaisePropertyChanged(PropertyChangedEventArgs args)
        {
            // Silenced names are dropped before the OnMyPropertyChanged hook as well as before
            // subscribers.
            if (_silentProperties.ContainsKey(args.PropertyName))
                return;
            OnMyPropertyChanged(this, args);
            PropertyChanged?.Invoke(this, args);
        }


        [Conditional("DEBUG")]
        private void VerifyProperty(string propertyName)
        {
        }

        private bool PropertyExists(string propertyName)
        {
            return AllProperties().Any(p => p.Name.Substring(p.Name.LastIndexOf(".") + 1) == propertyName);
        }

        private PropertyInfo[] AllProperties()
        {
            return Utilities.AllProperties(GetType()).ToArray();
        }

        [Obsolete]
        protected bool Set<T>(string propertyName, T value)
        {
            return Set(value, propertyName);
        }

        protected bool Set<T>(T value, [CallerMemberName] string property = null)
        {
            return Set(property, value, EqualityComparer<T>.Default);
        }

        protected bool Set<T>(string propertyName, T value, EqualityComparer<T> comparer)
        {
          
            // A never-set name reads as default(T). So Set(0) on an unset int property returns
            // false, stores nothing and raises nothing.
            if (!comparer.Equals(Get<T>(propertyName), value))
            {
                lock (_propertyValues)
                {
                    // Fires only when a prior value was stored, even null, and runs while the lock
                    // is held. A name's first assignment raises only PropertyChanged.
                    if (_propertyValues.TryGetValue(propertyName, out var cacheObject))
                        BeforePropertyChanged?.Invoke(this,
                            new BeforePropertyChangedEventArgs(propertyName, cacheObject));

                    _propertyValues[propertyName] = value;
                }

                RaisePropertyChanged(propertyName);
                return true;
            }

            return false;
        }


        /// <summary>
        /// Backing store for Get/Set, keyed by property name. It is also the lock object for reads
        /// and writes.
        /// </summary>
        private readonly Dictionary<string, object> _propertyValues = new Dictionary<string, object>();

        protected T Get<T>([CallerMemberName] string propertyName = null)
        {
            bool exists;
            object value;
            lock (_propertyValues)
            {
                exists = _propertyValues.TryGetValue(propertyName, out value);
            }

            // A missing name yields default(T). A stored value of another type throws
            // InvalidCastException.
            return exists ? (T) value : default;
        }

        private readonly Dictionary<string, int> _silentProperties = new Dictionary<string, int>();

        protected void SilentSet<T>(string raiseProperty, string setProperty, T value)
        {
            // SilentSet("Total", "Count", 5) runs Count's reflected setter with Count and Total
            // silenced, then raises only Total. BeforePropertyChanged from that setter is not
            // suppressed.
            Set(raiseProperty, () =>
            {
                using (SilencePropertyNotifications(setProperty))
                    Utilities.GetProperty(GetType(), setProperty).SetValue(this, value, null);
            });
        }

        protected void Set(string propertyName, Action silentAction)
        {
            using (SilencePropertyNotifications(propertyName))
            {
                silentAction();
            }

            // Raised whether or not the action changed anything. An outer silencer on the same
            // name still suppresses it.
            RaisePropertyChanged(propertyName);
        }


        protected IDisposable SilencePropertyNotifications(string property)
        {
            return new PropertySilencer(property, _silentProperties);
        }

        /// <summary>
        /// Counts let silencers nest: two on X take the count to 2, and X stays silent until both
        /// are disposed, which removes the entry. Each must be disposed exactly once.
        /// </summary>
        private class PropertySilencer : IDisposable
        {
            private readonly Dictionary<string, int> _silentProperties;
            private readonly string _property;

            public PropertySilencer(string property, Dictionary<string, int> dict)
            {
                _silentProperties = dict;
                _property = property;
                lock (_silentProperties)
                {
                    if (!_silentProperties.TryGetValue(property, out var count))
                        count = 0;
                    _silentProperties[property] = count + 1;
                }
            }

            public void Dispose()
            {
                lock (_silentProperties)
                {
                    var count = _silentProperties[_property] - 1;
                    if (count == 0)
                    {
                        _silentProperties.Remove(_property);
                        return;
                    }

                    _silentProperties[_property] = count;
                }
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_isDisposed)
                return;
            // The finalizer path skips the bindings and only marks the object disposed.
            if (disposing)
            {
                foreach (var item in _lifetimeObjects)
                    item.Dispose();
            }

            _isDisposed = true;
        }

        ~ObservableObject()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
