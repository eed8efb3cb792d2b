/*
 * Holds a method reference that does not keep its target object alive, and rebuilds a delegate of
 * a stored type on demand. Static methods keep only their declaring type and method name, so they
 * are never considered collected.
 */
using System;
using System.Reflection;

namespace DALSARIO.Framework.Messaging
{
    /// <summary>
    /// Weak Action
    /// </summary>
    public class WeakAction
    {
        /// <summary>
        /// Set only for instance methods; a null target selects the static path instead.
        /// </summary>
        private readonly WeakReference _target;

        private readonly Type _ownerType;

        private readonly string _methodName;

        public WeakAction(object target, Type actionType, MethodBase mi)
        {
            if (target == null)
                _ownerType = mi.DeclaringType;
            else
                _target = new WeakReference(target);

            _methodName = mi.Name;
            ActionType = actionType;
        }

        public bool HasBeenCollected
        {
            get
            {
                // True only for instance methods whose target has been garbage-collected.
                return _ownerType == null && (_target == null || !_target.IsAlive);
            }
        }

        /// <summary>
        /// Rebinds by method name on each call; it returns null once the target is gone, so callers
        /// must check the result.
        /// </summary>
        public Delegate GetMethod()
        {
            if (_ownerType != null)
            {
                return Delegate.CreateDelegate(ActionType, _ownerType, _methodName);
            }

            if (_target != null && _target.IsAlive)
            {
                var target = _target.Target;
                if (target != null)
                {
                    return Delegate.CreateDelegate(ActionType, target, _methodName);
                }
            }
            return null;
        }

        public Type ActionType { get; }
    }
}
