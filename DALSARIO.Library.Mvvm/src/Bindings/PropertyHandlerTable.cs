/*
 * Maps each property name to the handlers registered for it, and counts how many times each
 * handler was added, so it stays until removed as many times. Add and Remove report when a
 * property key appears or disappears. EventManager uses this to decide when to subscribe to or
 * unsubscribe from a source's events.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.Library.Mvvm.Bindings
{
    public class PropertyHandlerTable
    {
        private readonly Dictionary<string, Dictionary<IEventHandler, EventHandlerContainer>> _table = new Dictionary<string, Dictionary<IEventHandler, EventHandlerContainer>>();
        /// <summary>
        /// Reference-counted wrapper; its equality and hash follow the wrapped handler.
        /// </summary>
        private class EventHandlerContainer
        {
            public EventHandlerContainer(IEventHandler handler) {
                Handler = handler;
                ReferenceCount = 1;
            }
            public IEventHandler Handler { get; }
            public int ReferenceCount { get; set; }
            public override bool Equals(object obj)
            {
                return obj is EventHandlerContainer container&&
                       Handler.Equals(container.Handler);
            }
            public override int GetHashCode()
            {
                return Handler.GetHashCode();
            }
        }

        /// <summary>
        /// Unknown keys give an empty sequence; known keys give a lazy view over the live handler
        /// dictionary.
        /// </summary>
        public IEnumerable<IEventHandler> this[string key] {
            get {
                if (!_table.TryGetValue(key, out var collection))
                {
                    return Enumerable.Empty<IEventHandler>();
                }
                return collection.Select(c => c.Key);
            }
        }

        
        /// <summary>
        /// Returns true only when the property key is created, not when a handler joins an existing
        /// key; a repeated handler increments its count. Example: Add("Name", h) returns true, and
        /// a second Add("Name", h) returns false with the count at 2.
        /// </summary>
        public bool Add(string property, IEventHandler handler) {
            lock (_table)
            {
                var anyPropertyAffected = false;
                if (!_table.TryGetValue(property, out var handlers))
                {
                    handlers = new Dictionary<IEventHandler, EventHandlerContainer>();
                    _table.Add(property, handlers);
                    anyPropertyAffected = true;
                }

                if (handlers.TryGetValue(handler, out var container))
                {
                    container.ReferenceCount++;
                }
                else
                {
                    handlers.Add(handler, new EventHandlerContainer(handler));
                }

                return anyPropertyAffected;
            }
        }
        public bool Any() {
            return _table.Any();
        }
        public bool ContainsKey(Func<string, bool> match)
        {
            return _table.Keys.Any(match);
        }
        /// <summary>
        /// Decrements the handler's count, drops the handler at zero and the key once it is empty,
        /// and returns true only when the key is gone. Continuing the Add example, the first Remove
        /// leaves the count at 1 and returns false, and the second returns true. An unknown
        /// property gives false.
        /// </summary>
        public bool Remove(string property, IEventHandler binding)
        {
            lock (_table)
            {
                if (!_table.TryGetValue(property, out var handlers))
                {
                    return false;
                }
                if (handlers.TryGetValue(binding, out var bindingObject))
                {
                    bindingObject.ReferenceCount--;
                    if (bindingObject.ReferenceCount == 0)
                    {
                        handlers.Remove(binding);
                    }
                }
                if (!handlers.Any())
                {
                    _table.Remove(property);
                }
                return !handlers.Any();
            }

        }

    }
}
