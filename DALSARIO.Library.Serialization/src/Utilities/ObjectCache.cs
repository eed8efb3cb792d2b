/*
 * Interns objects by storing each as its own key, so TryGet and the indexer hand back the stored
 * instance equal to the argument; Add throws on duplicates.
 */
using System.Collections.Generic;

namespace DALSARIO.Library.Serialization.Utilities
{
    public class ObjectCache<TO> : IObjectCacheValuesProvider<TO>
    {
        private readonly IDictionary<TO, TO> _cache = new Dictionary<TO, TO>();

        public bool TryGet(TO obj, out TO res)
        {
            return _cache.TryGetValue(obj, out res);
        }

        public void Add(TO obj)
        {
            _cache.Add(obj, obj);
        }

        public IEnumerable<TO> Values => _cache.Values;
        public int Count => _cache.Count;

        public TO this[TO obj] => _cache[obj];
    }
}
