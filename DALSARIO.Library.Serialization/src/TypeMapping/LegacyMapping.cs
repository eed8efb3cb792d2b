/*
 * Translates type definitions written under older assembly and type names into their current
 * names. Runtime mappings, built once per process, come first in the mapping list, followed by
 * those passed in. MapType applies the first applicable mapping repeatedly until none applies, and
 * GetCurrentType does this for the type and, recursively, for each type parameter, caching results
 * per instance under a lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using DALSARIO.Library.Serialization.Core.Types;

namespace DALSARIO.Library.Serialization.TypeMapping
{
    public class LegacyMapping : ILegacyMapping
    {
        private readonly IEnumerable<IMappingDefinition> _mappings;
        /// <summary>
        /// Static, so the scan over every type of the core library runs once per process.
        /// </summary>
        private static readonly IMappingDefinition[] RuntimeMapping = RunTimeMapping().ToArray();

        public LegacyMapping()
            : this(new List<IMappingDefinition>())
        {
        }

        private readonly Dictionary<TypeDefinition, TypeDefinition> _cache = new Dictionary<TypeDefinition, TypeDefinition>();

        public LegacyMapping(IEnumerable<IMappingDefinition> mappings)
        {
            _mappings = RuntimeMapping.Concat(mappings).ToList();
        }

        private static IEnumerable<IMappingDefinition> RunTimeMapping()
        {
            // Where the core types still live in mscorlib (.NET Framework, and Mono, whose
            // FrameworkDescription does not say ".NET Framework"), no remapping is needed.
            if (typeof(string).Assembly.GetName().Name == "mscorlib")
            {
                yield break;
            }

            var mapping = MoreMapping("mscorlib", new Version(4, 0, 0, 0), "System.Private.CoreLib", new Version(1, 0, 0, 0));

            foreach (var m in mapping)
            {
                yield return m;
            }
        }

        private static IEnumerable<IMappingDefinition> MoreMapping(string oldAssembly, Version oldVersion,
            string newAssembly, Version newVersion)
        {
            var types = Assembly.GetAssembly(typeof(string)).GetTypes();
            foreach (var type in types)
            {
                var name = type.FullName;

                yield return new TypeMapping(
                    new PureTypeDefinition(name, oldAssembly, oldVersion),
                    new PureTypeDefinition(name, newAssembly, newVersion));
            }
        }

        public TypeDefinition GetCurrentType(TypeDefinition legacyType)
        {
            lock (_cache)
            {
                TypeDefinition res;
                // The recursive GetCurrentType calls for type parameters re-enter this lock on the
                // same thread, which Monitor allows.
                if (!_cache.TryGetValue(legacyType, out res))
                {
                    res = new TypeDefinition(MapType(legacyType.PureType),
                        legacyType.TypeParameters.Select(GetCurrentType).ToList());
                    _cache.Add(legacyType, res);
                }

                return res;
            }
        }

        private PureTypeDefinition MapType(PureTypeDefinition def)
        {
            var type = def;
            IMappingDefinition match = null;
            // Example: with mappings A→B and B→C, A becomes B, then C, and the loop stops once no
            // mapping applies to C.
            do
            {
                if (match != null)
                {
                    type = match.Apply(type);
                }

                match = _mappings.FirstOrDefault(m => m.IsApplicable(type));
            } while (match != null);

            return type;
        }
    }
}
