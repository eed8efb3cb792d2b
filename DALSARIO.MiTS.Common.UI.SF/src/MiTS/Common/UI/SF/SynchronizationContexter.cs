using System;
using System.Threading;
using DALSARIO.MiTS.Common.VM;

namespace DALSARIO.MiTS.Common.UI.SF
{
    /// <summary>
    /// Posts actions to the synchronization context of the thread that made it (the UI thread);
    /// without one, the action runs at once.
    /// </summary>
    public class SynchronizationContexter : ISynchronizationContexter
    {
        private readonly SynchronizationContext _context = SynchronizationContext.Current;

        public void PostAction(Action action)
        {
            if (_context == null) action();
            else _context.Post(_ => action(), null);
        }
    }
}
