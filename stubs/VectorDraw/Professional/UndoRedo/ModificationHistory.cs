// Stand-in for VectorDraw's undo history (VectorDraw.Professional.UndoRedo.ModificationHistory):
// it records which property of which object changed while recording is on. Own code written from
// the callers.
using System.Collections.Generic;
using VectorDraw.Professional.vdObjects;

namespace VectorDraw.Professional.UndoRedo
{
    public class ModificationHistory
    {
        private readonly Stack<bool> enabled = new Stack<bool>();
        private readonly List<(vdPrimary Owner, string Property, object Value)> changes = new List<(vdPrimary, string, object)>();

        /// <summary>True while recording is on (it is unless a PushEnable(false) is in force).</summary>
        private bool Enabled => enabled.Count == 0 || enabled.Peek();


        public void PushEnable(bool enable) => enabled.Push(enable);
        public void PopEnable() { if (enabled.Count > 0) enabled.Pop(); }
        public void Clear() => changes.Clear();

        internal void Add(vdPrimary owner, string property, object value)
        {
            if (Enabled) changes.Add((owner, property, value));
        }
    }
}
