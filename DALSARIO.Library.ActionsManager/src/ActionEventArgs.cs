/*
 * Carries the operation type, its position and the batch size to event handlers. The one-argument
 * form reports a one-of-one batch, while bulk undo and redo pass a zero-based index.
 */
using System;

namespace DALSARIO.Library.ActionsManager
{
    public class ActionEventArgs : EventArgs
    {
        public ActionType Type { get; }

        public int Index { get; }

        public int Total { get; }

        public ActionEventArgs(ActionType type, int index, int total)
        {
            Type = type;
            Index = index;
            Total = total;
        }

        public ActionEventArgs(ActionType type) : this(type, 1, 1) { }
    }
}
