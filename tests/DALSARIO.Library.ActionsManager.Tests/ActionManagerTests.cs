using System;
using DALSARIO.Library.ActionsManager;
using DALSARIO.Library.ActionsManager.Actions;
using Xunit;

namespace DALSARIO.Library.ActionsManager.Tests
{
    public class ActionManagerTests
    {
        private class Item { public int Value { get; set; } }

        [Fact]
        public void SetPropertyActionIsDoneUndoneAndRedone()
        {
            var item = new Item { Value = 1 };
            var manager = new ActionManager();
            // The property is set by name. Undo must bring back the value from before the set,
            // which is 1, and Redo must set 5 again.
            manager.ExecuteAction(new SetPropertyAction(item, nameof(Item.Value), 5));
            Assert.Equal(5, item.Value);
            manager.UndoAction();
            Assert.Equal(1, item.Value);
            manager.RedoAction();
            Assert.Equal(5, item.Value);
        }

        [Fact]
        public void UndoWithEmptyHistoryThrows()
        {
            // Undoing with nothing done throws instead of doing nothing.
            Assert.Throws<InvalidOperationException>(() => new ActionManager().UndoAction());
        }
    }
}
