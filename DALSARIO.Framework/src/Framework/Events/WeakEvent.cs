/*
 * Declares a contract that exposes an EventHandler<E>, and a delegate type that takes such a
 * handler.
 */
using System;

namespace DALSARIO.Framework.Events
{
    public interface IWeakEventHandler<E> where E : EventArgs
    {
        EventHandler<E> Handler { get; }
    }

    public delegate void UnregisterCallback<E>(EventHandler<E> eventHandler)
        where E : EventArgs;
}
