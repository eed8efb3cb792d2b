/*
 * Event arguments that hold one read-only flag, fixed at construction, for how a close ended.
 */
using System;

namespace DALSARIO.Civil3DIntegrator
{
    public class CloseEventArgs : EventArgs
    {
        public CloseEventArgs(bool okOrCancel)
        {
            OKOrCancel = okOrCancel;
        }

        public bool OKOrCancel { get; }
    }
}
