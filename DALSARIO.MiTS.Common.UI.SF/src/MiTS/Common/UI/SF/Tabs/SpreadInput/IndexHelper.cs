/*
 * Turns a set of items into grid row indices by walking the sequence from the getter and adding
 * the controller's header row count to each matching position.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs.SpreadInput
{
    public class IndexHelper<T>
    {
        private readonly ISpreadInputController _controller;
        private readonly Func<IEnumerable<T>> _getter;

        public IndexHelper(ISpreadInputController controller, Func<IEnumerable<T>> getter)
        {
            _controller = controller;
            _getter = getter;
        }

        public IEnumerable<int> GetIndices(IEnumerable<T> items)
        {
            // Empty input returns at once without enumerating the getter.
            if (!items.Any()) return Enumerable.Empty<int>();

            List<int> indices = new List<int>();

            HashSet<T> modelsToGet = new HashSet<T>(items);

            int count = _controller.Rows;

            int index = 0;

            foreach (var vm in _getter())
            {
                // Matches are removed from the set, so an item is reported once even if repeated,
                // and the scan stops when all are found. For example, with 2 header rows an item
                // at position 3 yields row 5.
                if (modelsToGet.Remove(vm))
                {
                    indices.Add(index + _controller.HeaderRows);

                    if (modelsToGet.Count == 0)
                    {
                        break;
                    }
                }

                index++;
            }

            return indices;
        }
    }
}
