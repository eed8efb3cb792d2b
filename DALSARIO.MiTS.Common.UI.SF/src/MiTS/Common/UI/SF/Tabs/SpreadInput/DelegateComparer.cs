/*
 * Orders items by a key taken from each item through a supplied delegate, comparing the two keys
 * with the key's own CompareTo. The delegate runs twice per comparison.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs.SpreadInput
{

    public class DelegateComparer<E, V> : IComparer<E> where V : IComparable<V>
    {
        private readonly Func<E, V> _getter;

        public DelegateComparer(Func<E, V> getter)
        {
            _getter = getter;
        }

        public int Compare(E x, E y)
        {
            return _getter(x).CompareTo(_getter(y));
        }
    }
}
