/*
 * Handler notified of an event; its delegator object and property let EventTrees find the handlers
 * that depend on it.
 */
using System;

namespace DALSARIO.Library.Mvvm.Bindings
{
    public interface IEventHandler
    {
        void Notify(EventArgs e);

        string DelegatorProperty { get; }
        WeakReference DelegatorObject { get; }
    }
}
