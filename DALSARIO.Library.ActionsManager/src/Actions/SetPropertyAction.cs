/*
 * Records one property change through reflection. The old value is read when the action is built.
 * Execute and Redo write the new value, and Undo writes back the captured old value.
 */
using DALSARIO.Library.ActionsManager.Interfaces;
using System.Reflection;

namespace DALSARIO.Library.ActionsManager.Actions
{
    public class SetPropertyAction : IAction
    {
        private readonly object _item;
        private readonly object _oldValue;
        private readonly object _newValue;
        private readonly PropertyInfo _property;

        public object Item => _item;

        public object OldValue => _oldValue;

        public object NewValue => _newValue;

        public PropertyInfo Property => _property;

        public SetPropertyAction(object item, string property, object value)
        {
            _item = item;
            // The property is looked up on the item's runtime type. The old value is captured here
            // rather than in Execute, so if the property changes in between, Undo restores the
            // value seen at construction.
            _property = item.GetType().GetProperty(property);
            _oldValue = _property.GetValue(item, null);
            _newValue = value;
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

        private void Set(object item, object value)
        {
            _property.SetValue(item, value, null);
        }
    }
}
