using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;

namespace DALSARIO.MiTS.Common.UI.SF
{
    /// <summary>Runs work on a dispatcher's thread: at once when already on it, else waiting for it.</summary>
    public static class DispatcherExtensions
    {
        public static void Invoker(this Dispatcher dispatcher, Action action)
        {
            if (dispatcher.CheckAccess()) action();
            else dispatcher.Invoke(action);
        }

        public static T Get<T>(this Dispatcher dispatcher, Func<T> getter) =>
            dispatcher.CheckAccess() ? getter() : dispatcher.Invoke(getter);

        public static T Get<TArg, T>(this Dispatcher dispatcher, Func<TArg, T> getter, TArg arg) =>
            dispatcher.Get(() => getter(arg));
    }

    /// <summary>Searches of the visual tree below an element.</summary>
    public static class VisualTreeExtensions
    {
        /// <summary>The first element of type T below the given one, depth first; null when there is none.</summary>
        public static T GetChildOfType<T>(this DependencyObject element) where T : DependencyObject
        {
            if (element == null) return null;
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                var child = VisualTreeHelper.GetChild(element, i);
                var found = child as T ?? child.GetChildOfType<T>();
                if (found != null) return found;
            }
            return null;
        }

        public static T FindFirstChildElement<T>(this DependencyObject element) where T : DependencyObject => element.GetChildOfType<T>();
    }
}
