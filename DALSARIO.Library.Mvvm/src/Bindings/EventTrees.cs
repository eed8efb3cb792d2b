/*
 * Orders the handler notifications for one incoming event so that a handler runs only after every
 * handler it depends on. AddRoots starts from the handlers of the changed property. For each
 * handler it follows DelegatorObject and DelegatorProperty to the handlers registered for that
 * property on that object, and links them as children. RaiseEvents then repeatedly takes a ready
 * handler, notifies it with the original args, and releases its children. EventManager builds one
 * instance per event, sharing its handler table and lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;

namespace DALSARIO.Library.Mvvm.Bindings
{
    public class EventTrees
    {
        private readonly ConditionalWeakTable<object, PropertyHandlerTable> _objectHandlers;
        /// <summary>
        /// Node for one handler; a node can have several parents, so the structure is a graph
        /// rather than a strict tree.
        /// </summary>
        private class EventTree
        {
            public EventTree(IEventHandler handler) {
                Parents = new HashSet<EventTree>();
                _children = new HashSet<EventTree>();
                Handler = handler;
            }
            private HashSet<EventTree> Parents { get; }
            private HashSet<EventTree> _children { get; }
            public IEnumerable<EventTree> Children => _children;
            public IEventHandler Handler { get; }
            public void AddParent(EventTree parent) {
                Parents.Add(parent);
                parent._children.Add(this);
            }
            public EventState State { get; set; }
            public void RaiseEvent(EventArgs originalArgs) {
                State = EventState.Raising;

                Handler.Notify(originalArgs);

                State = EventState.Raised;
            }

            /// <summary>
            /// True only for an unraised node whose parents are all raised; a node with no parents
            /// is ready at once.
            /// </summary>
            public bool CanRaise {
                get {
                    var parents = Parents.All(p => p.State == EventState.Raised);
                    return State == EventState.Unraised && parents;
                }
            }
        }
        /// <summary>
        /// Gives each handler exactly one node, even when the walk reaches it along several paths.
        /// </summary>
        private Dictionary<IEventHandler, EventTree> _nodeLookup = new Dictionary<IEventHandler, EventTree>();

        /// <summary>
        /// Handlers that are ready to raise; RaiseEvents takes them in unspecified HashSet order.
        /// </summary>
        public HashSet<IEventHandler> AvailableHandlers { get; } = new HashSet<IEventHandler>();

        public EventTrees(ConditionalWeakTable<object, PropertyHandlerTable> objectHandlers)
        {
            _objectHandlers = objectHandlers;
        }

        /// <summary>
        /// Existing root nodes are reset to unraised so they can fire again, and ready roots are
        /// queued. A walk over a work set then adds dependents. Example: root A has DelegatorObject
        /// o and DelegatorProperty "Y", and o has handlers B and C under "Y"; B and C become
        /// children of A and wait until A is raised.
        /// </summary>
        public void AddRoots(IEnumerable<IEventHandler> roots) {
            // Same lock object as in EventManager; Monitor is re-entrant, so the call made inside
            // HandleEvent's lock does not block.
            lock (_objectHandlers)
            {
                foreach (var root in roots)
                {
                    if (!_nodeLookup.TryGetValue(root, out var node))
                    {
                        _nodeLookup.Add(root, new EventTree(root));
                    }
                    else {
                        node.State = EventState.Unraised;
                    }
                }
                var nexts = new HashSet<IEventHandler>(roots);
                foreach (var root in roots) {
                    if (_nodeLookup[root].CanRaise)
                        AvailableHandlers.Add(root);
                }
                while (nexts.Any()) {
                    var next = nexts.First();
                    nexts.Remove(next);
                    var newNexts = AddChildren(next);
                    foreach (var newNext in newNexts)
                        nexts.Add(newNext);
                }
            }
        }

        /// <summary>
        /// Yields nothing when the handler has no live delegator object, has no delegator property,
        /// or the object has no registered handlers. A handler that already had a node is withdrawn
        /// from AvailableHandlers, because it now has a parent that must be raised first.
        /// </summary>
        private IEnumerable<IEventHandler> AddChildren(IEventHandler next)
        {
            if (next.DelegatorObject.IsAlive && next.DelegatorObject.Target != null && next.DelegatorProperty != null)
            {
                if (!_objectHandlers.TryGetValue(next.DelegatorObject.Target, out var table))
                {
                    yield break;
                }
                var parentNode = _nodeLookup[next];
             
                var handlers = table[next.DelegatorProperty];
                foreach (var handler in handlers)
                {
                    if (!_nodeLookup.TryGetValue(handler, out var node))
                    {
                        node = new EventTree(handler);
                        _nodeLookup.Add(handler, node);
                    }
                    else {
                        AvailableHandlers.Remove(handler);
                    }
                    node.State = EventState.Unraised;
                    node.AddParent(parentNode);
                    yield return handler;
                }
            }
        }



        /// <summary>
        /// Every handler receives the same original event args. After a node is raised, each child
        /// whose parents are now all raised is queued. A node that is still unraised after its own
        /// notification is queued again if it is ready. The loop ends when no handler is ready.
        /// </summary>
        public void RaiseEvents(EventArgs e)
        {
            IEventHandler current = null;
            do
            {
                current = AvailableHandlers.FirstOrDefault();
                if (current == null)
                    break;
                AvailableHandlers.Remove(current);
                var eventTree = _nodeLookup[current];
                eventTree.RaiseEvent(e);
                if (eventTree.State == EventState.Unraised && eventTree.CanRaise) {
                    AvailableHandlers.Add(eventTree.Handler);
                }else if (eventTree.State == EventState.Raised)
                {
                    foreach (var child in eventTree.Children)
                    {
                        if (child.CanRaise) {
                            AvailableHandlers.Add(child.Handler);
                        }
                    }
                }

            } while (current != null);
        }
    }
}
