/*
 * Undoable in-place overwrite of a serializable object: a clone of its state is taken at
 * construction, Execute copies the new value into it with CopyFrom, and Undo copies the clone
 * back.
 */
using DALSARIO.Library.ActionsManager.Interfaces;
using DALSARIO.Library.Serialization;

namespace DALSARIO.MiTS.Common.VM.Actions
{
    public class CopyObjectAction<T>
        : IAction
        where T : IMESSerializable
    {
        private readonly T _item;
        private readonly T _oldValue;
        private readonly T _newValue;

        public CopyObjectAction(T item, T copyFrom)
        {
            _item = item;
            // The clone is taken here, so Undo restores the state at construction even if the item
            // changes before Execute.
            _oldValue = item.CreateClone();
            _newValue = copyFrom;
        }

        public void Execute()
        {
            Set(_item, _newValue);
        }

        public void Undo()
        {
            Set(_item, _oldValue);
        }

        public void Redo()
        {
            Execute();
        }

        private void Set(T item, T value)
        {
            item.CopyFrom(value);
        }
    }
}
