using System.Collections;
using System.Collections.Generic;

namespace DALSARIO.Utilities.DataStructures
{
    /// <summary>
    /// One-to-one map that looks up both ways: each first value has one second value and each
    /// second value one first value. Enumerates the pairs in the order they were added.
    /// </summary>
    public class BiDictionary<TFirst, TSecond> : IEnumerable<KeyValuePair<TFirst, TSecond>>
    {
        private readonly Dictionary<TFirst, TSecond> _firstToSecond;
        private readonly Dictionary<TSecond, TFirst> _secondToFirst;
        private readonly List<KeyValuePair<TFirst, TSecond>> _pairs = new List<KeyValuePair<TFirst, TSecond>>();

        public BiDictionary() : this(EqualityComparer<TFirst>.Default, EqualityComparer<TSecond>.Default)
        {
        }

        public BiDictionary(IEqualityComparer<TFirst> firstComparer, IEqualityComparer<TSecond> secondComparer)
        {
            _firstToSecond = new Dictionary<TFirst, TSecond>(firstComparer);
            _secondToFirst = new Dictionary<TSecond, TFirst>(secondComparer);
        }

        public int Count => _pairs.Count;

        /// <summary>
        /// Throws ArgumentException, and adds nothing, if either value is already mapped.
        /// </summary>
        public void Add(TFirst first, TSecond second)
        {
            _firstToSecond.Add(first, second);
            try
            {
                _secondToFirst.Add(second, first);
            }
            catch
            {
                _firstToSecond.Remove(first);
                throw;
            }
            _pairs.Add(new KeyValuePair<TFirst, TSecond>(first, second));
        }

        public TSecond GetByFirst(TFirst first) => _firstToSecond[first];

        public TFirst GetBySecond(TSecond second) => _secondToFirst[second];

        public bool TryGetByFirst(TFirst first) => _firstToSecond.ContainsKey(first);

        public bool TryGetByFirst(TFirst first, out TSecond second) => _firstToSecond.TryGetValue(first, out second);

        public bool TryGetBySecond(TSecond second) => _secondToFirst.ContainsKey(second);

        public bool TryGetBySecond(TSecond second, out TFirst first) => _secondToFirst.TryGetValue(second, out first);

        public IEnumerator<KeyValuePair<TFirst, TSecond>> GetEnumerator() => _pairs.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public static class BiDictionaryExtensions
    {
        /// <summary>
        /// For callers that pass the result slot by ref: it is set only when the first value is
        /// found.
        /// </summary>
        public static bool TryGetByFirst<TFirst, TSecond>(this BiDictionary<TFirst, TSecond> dictionary, TFirst first,
            ref TSecond second)
        {
            if (!dictionary.TryGetByFirst(first, out TSecond found))
            {
                return false;
            }

            second = found;
            return true;
        }
    }
}
