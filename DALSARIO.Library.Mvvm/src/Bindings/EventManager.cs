/*
 * Keeps, for each observed source object, a table of binding handlers keyed by property name, and
 * subscribes to that object's change events at most once per kind. All property keys share one
 * PropertyChanged listener, and the "**items**" key has one CollectionChanged listener. Register
 * and Unregister keep the table and the subscription in step while holding a lock on the shared
 * weak table. When an event arrives, the matching handlers become roots of an EventTrees, which
 * adds the handlers that depend on them and raises all of them in order.
 * Binding.WeakEventsAllowed, read at call time, decides whether subscriptions use WPF weak event
 * managers or plain +=.
 */
using DALSARIO.Library.Mvvm.Delegating;
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Linq;
using DALSARIO.Library.Mvvm.DataStructures;

namespace DALSARIO.Library.Mvvm.Bindings
{
    public class EventManager : IWeakEventListener
    {
        /// <summary>
        /// Created lazily on first access to Instance and shared by every caller of Instance.
        /// </summary>
        private static EventManager _instance;
        public static EventManager Instance
        {
            get {
                if (_instance == null)
                {
                    _instance = new EventManager();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Sources are held as weak keys, so an entry does not keep its source alive; the same
        /// instance is also the lock object here and in EventTrees.
        /// </summary>
        private readonly ConditionalWeakTable<object, PropertyHandlerTable> _objectHandlers = new ConditionalWeakTable<object, PropertyHandlerTable>();

        public void Register(CustomPropertyBinding propertyBinding)
        {
            Register(
                propertyBinding,
                IsProprety,
                () => {
                    if (Binding.WeakEventsAllowed)
                    {
                        // An empty property name subscribes this listener to changes of every
                        // property of the source.
                        PropertyChangedEventManager.AddListener(propertyBinding.Source, this, "");
                    }
                    else {
                        propertyBinding.Source.PropertyChanged += ReceiveEvent;
                    }
                }

            );
        }
        public void Register(CollectionPropertyBinding collectionBinding)
        {
            Register(
                collectionBinding,
                IsCollectionProprety,
                () => {
                    if (Binding.WeakEventsAllowed)
                    {
                        CollectionChangedEventManager.AddListener(collectionBinding.Source, this);
                    }
                    else
                    {
                        collectionBinding.Source.CollectionChanged += ReceiveEvent;
                    }
                }
            );
        }
        /// <summary>
        /// Records the binding's root handler under its property. It subscribes only when this
        /// creates a new property key and no key of the same kind existed before; e.g. registering
        /// "Name" and then "Age" on one source subscribes once, during the "Name" call.
        /// </summary>
        private void Register<T>(CustomBindingBase<T> binding, Func<string,bool> isHandlerRelevent,Action addListener)
        {
            lock (_objectHandlers)
            {
                if (!_objectHandlers.TryGetValue(binding.Source, out var table))
                {
                    table = new PropertyHandlerTable();
                    _objectHandlers.Add(binding.Source, table);
                }
                // Must be computed before Add, otherwise the predicate would match the key that
                // Add just inserted.
                var isNew = !table.ContainsKey(isHandlerRelevent);
                var isNewProperty = table.Add(binding.Property, binding.RootHandler);
                if (isNewProperty && isNew )
                {
                    addListener();
                }
            }
        }

      


        public void Unregister(CustomPropertyBinding propertyBinding)
        {
            Unregister(
                propertyBinding,
                IsProprety,
                () => {
                    if (Binding.WeakEventsAllowed)
                    {
                        PropertyChangedEventManager.RemoveListener(propertyBinding.Source, this, "");
                    }
                    else
                    {
                        propertyBinding.Source.PropertyChanged -= ReceiveEvent;
                    }
                }
            );
        }
        /// <summary>
        /// Every key other than the collection marker counts as a property key, including "".
        /// </summary>
        private static bool IsProprety(string prop)
        {
            return !IsCollectionProprety(prop);
        }
        public void Unregister(CollectionPropertyBinding collectionBinding)
        {
            Unregister(
                collectionBinding,
                IsCollectionProprety,
                () =>
                {
                    if (Binding.WeakEventsAllowed)
                    {
                        CollectionChangedEventManager.RemoveListener(collectionBinding.Source, this);
                    }
                    else {
                        collectionBinding.Source.CollectionChanged -= ReceiveEvent;
                    }
                }
            );
        }
        private static bool IsCollectionProprety(string prop)
        {
            return prop == "**items**";
        }

        /// <summary>
        /// Drops one reference to the root handler and ignores unknown sources. Only when that
        /// empties the property key and no key of the same kind remains is the listener removed;
        /// the source's table is dropped once it has no keys at all.
        /// </summary>
        private void Unregister<T>(CustomBindingBase<T> binding, Func<string, bool> isHandlerRelevent, Action removeListener)
        {
            lock (_objectHandlers)
            {
                if (!_objectHandlers.TryGetValue(binding.Source, out var table))
                {
                    return;
                }
                var lastRemoved = table.Remove(binding.Property, binding.RootHandler);
                if (lastRemoved)
                {
                    if (!table.ContainsKey(isHandlerRelevent))
                    {
                        removeListener();
                        // The always-true predicate matches any key, so this asks whether the
                        // table is now empty.
                        if (!table.ContainsKey(p => true))
                        {
                            _objectHandlers.Remove(binding.Source);
                        }
                    }
                }

            }

        }

        /// <summary>
        /// Returns true whatever the event args, so the weak event manager counts the event as
        /// handled; the direct += path also ends up here, with a null manager type.
        /// </summary>
        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            if (!(e is DelegatedPropertyChangedEventArgs))//Should not cascade
            {
                HandleEvent(sender, e);
            }
            return true;
        }

        /// <summary>
        /// Collects the roots and builds the dependency trees while holding the lock, then raises
        /// outside it so handler code runs without the lock held.
        /// </summary>
        private void HandleEvent(object sender,  EventArgs e)
        {
            EventTrees events;
            lock (_objectHandlers)
            {
                if (!_objectHandlers.TryGetValue(sender, out var table))
                {
                    return;
                }
                var delegators = GetDelegators(e, table);
                events = new EventTrees(_objectHandlers);
                events.AddRoots(delegators);
            }
            events.RaiseEvents(e);
        }

        /// <summary>
        /// For property changes, handlers keyed by the exact property name come first, then those
        /// keyed by "" (all properties); any other args count as a collection change and go to
        /// "**items**". The result is lazy, and AddRoots enumerates it while the lock is still
        /// held.
        /// </summary>
        private static IEnumerable<IEventHandler> GetDelegators(EventArgs e, PropertyHandlerTable table)
        {
            IEnumerable<IEventHandler> delegators;
            if (e is PropertyChangedEventArgs pe)
            {
                delegators = table[pe.PropertyName].Concat(table[""]);
            }
            else
            {
                delegators = table["**items**"];
            }
            return delegators;
        }

        private void ReceiveEvent(object sender, EventArgs e)
        {
            ReceiveWeakEvent(null, sender, e);
        }
    }
}
