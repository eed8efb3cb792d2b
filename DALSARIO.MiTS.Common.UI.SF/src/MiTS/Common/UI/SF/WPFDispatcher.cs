/*
 * Adapts the WPF application dispatcher to IDispatcher: Invoke runs an action on the UI thread and
 * waits, while BeginInvoke queues it and returns.
 */
using System;
using System.Windows;

namespace DALSARIO.MiTS.Common.UI.SF
{
    public class WPFDispatcher : DALSARIO.MiTS.Common.Data.IDispatcher
    {
        private readonly System.Windows.Threading.Dispatcher _dispatcher;

        /// <summary>
        /// Needs a running Application, because it captures Application.Current's dispatcher once,
        /// here.
        /// </summary>
        public WPFDispatcher()
        {
            this._dispatcher = Application.Current.Dispatcher;
        }

        public void Invoke(Action action)
        {
            _dispatcher.Invoke(action);
        }

        public void BeginInvoke(Action action)
        {
            _dispatcher.BeginInvoke(action);
        }
    }
}
