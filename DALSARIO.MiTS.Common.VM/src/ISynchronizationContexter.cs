using System;

namespace DALSARIO.MiTS.Common.VM
{
    /// <summary>
    /// responsible for posting an action to synchronization
    /// </summary>
    public interface ISynchronizationContexter
    {
        /// <summary>
        /// post a delegate to synchronization contex
        /// <param name="action">public delegate in a synchronization context</param>
        /// </summary>
        void PostAction(Action action);
    }
}
