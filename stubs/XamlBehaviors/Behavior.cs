// Stand-in for Microsoft.Xaml.Behaviors' Behavior and Behavior<T>: a behaviour keeps the element it
// is attached to and calls OnAttached / OnDetaching around it.
using System;
using System.Windows;

namespace Microsoft.Xaml.Behaviors
{
    public abstract class Behavior : DependencyObject
    {
        private readonly Type _associatedType;

        protected Behavior(Type associatedType)
        {
            _associatedType = associatedType;
        }

        protected DependencyObject AssociatedObject { get; private set; }

        /// <summary>
        /// Unlike the library, which skips a repeat attach and throws if already attached
        /// elsewhere, this stub always reattaches and reruns OnAttached.
        /// </summary>
        public void Attach(DependencyObject dependencyObject)
        {
            if (dependencyObject != null && !_associatedType.IsInstanceOfType(dependencyObject))
                throw new InvalidOperationException($"A {GetType().Name} attaches to a {_associatedType.Name} only.");
            AssociatedObject = dependencyObject;
            OnAttached();
        }

        public void Detach()
        {
            OnDetaching();
            AssociatedObject = null;
        }

        protected virtual void OnAttached() { }

        protected virtual void OnDetaching() { }
    }

    public abstract class Behavior<T> : Behavior where T : DependencyObject
    {
        protected Behavior() : base(typeof(T)) { }

        protected new T AssociatedObject => (T)base.AssociatedObject;
    }
}
