using System;
using System.Collections.Generic;
using System.Reflection;

namespace DALSARIO.Framework.Messaging
{
    /// <summary>
    /// Marks a method of a colleague as the receiver of a message; Mediator.Register finds these.
    /// The method takes no parameter, or one of the type that the sender passes.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class MediatorMessageSinkAttribute : Attribute
    {
        public MediatorMessageSinkAttribute(string message) { Message = message; }

        public string Message { get; }
    }

    /// <summary>
    /// Passes named messages (see Messages) between colleagues that don't know each other. The
    /// receivers are held as WeakActions, so registering keeps no colleague alive; collected ones
    /// are dropped when their message is next sent.
    /// </summary>
    public sealed class Mediator
    {
        public static Mediator Instance { get; } = new Mediator();

        private readonly Dictionary<string, List<WeakAction>> sinks = new Dictionary<string, List<WeakAction>>();

        public void Register(object colleague)
        {
            var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            foreach (var method in colleague.GetType().GetMethods(flags))
            {
                foreach (MediatorMessageSinkAttribute sink in method.GetCustomAttributes(typeof(MediatorMessageSinkAttribute), true))
                {
                    var parameters = method.GetParameters();
                    var actionType = parameters.Length == 0 ? typeof(Action) : typeof(Action<>).MakeGenericType(parameters[0].ParameterType);
                    lock (sinks)
                    {
                        if (!sinks.TryGetValue(sink.Message, out var list))
                            sinks[sink.Message] = list = new List<WeakAction>();
                        list.Add(new WeakAction(colleague, actionType, method));
                    }
                }
            }
        }

        public void NotifyColleagues<T>(string message, T param)
        {
            WeakAction[] actions;
            lock (sinks)
            {
                if (!sinks.TryGetValue(message, out var list))
                    return;
                list.RemoveAll(a => a.HasBeenCollected);
                actions = list.ToArray();
            }

            foreach (var action in actions)
            {
                var handler = action.GetMethod();
                if (handler == null)
                    continue;
                if (action.ActionType == typeof(Action))
                    handler.DynamicInvoke();
                else
                    handler.DynamicInvoke(param);
            }
        }
    }
}
