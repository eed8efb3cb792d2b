/*
 * Wraps a delegate as an IComparableValueProvider, returning whatever comparable value the
 * delegate yields for an item on each call.
 */
using System;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs.SpreadInput
{
    public class DelegateProvider<T> : IComparableValueProvider<T>
    {
        private readonly Func<T, IComparable> _getter;

        public DelegateProvider(Func<T, IComparable> getter)
        {
            _getter = getter;
        }

        public IComparable GetValue(T item)
        {
            return _getter(item);
        }
    }
}
