/*
 * Keeps one generator per ID string and looks it up by ID, by exact runtime type or by the enum.
 * The first registration of an ID wins, and later ones with the same ID are ignored.
 */
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.RenviTra.Engine
{
    public sealed class PlatformGeneratorFactory
    {
        public enum PlatformGeneratorEnumeratedType
        {
            Simple,
            Normal,
        }

        private Dictionary<string, IPlatformGenerator> _cache = new Dictionary<string, IPlatformGenerator>();
        public void Register(IPlatformGenerator gen)
        {
            if (!_cache.ContainsKey(gen.ID))
            {
                _cache.Add(gen.ID, gen);
            }
        }

        public IPlatformGenerator Resolve(string id)
        {
            if (_cache.ContainsKey(id))
            {
                return _cache[id];
            }
            return null;
        }

        public IPlatformGenerator Resolve<T>()
        {
            // Matches the exact runtime type, not subtypes. It returns null when none match and
            // throws if two registered generators share that type under different IDs.
            return _cache.Where(va => va.Value.GetType() == typeof(T)).Select(vb=>vb.Value).SingleOrDefault();
        }

        public IPlatformGenerator GetGenerator(PlatformGeneratorEnumeratedType t)
        {
            // Simple maps to FlowingFlatPlatformGenerator; Normal and any other value map to
            // AdvancePlatformGenerator. The result is null if that type is unregistered.
            switch (t)
            {
                case PlatformGeneratorEnumeratedType.Simple:
                    return Resolve<FlowingFlatPlatformGenerator>();
                case PlatformGeneratorEnumeratedType.Normal:
                    return Resolve<AdvancePlatformGenerator>();
                default:
                    return Resolve<AdvancePlatformGenerator>();
            }
        }
    }
}
