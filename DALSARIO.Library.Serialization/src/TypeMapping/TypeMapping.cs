/*
 * Describes one rename of a type, from an old assembly name, type name and maximum version to a
 * new definition. IsApplicable matches on assembly name and qualified name and accepts any
 * assembly version up to and including the old one. Apply repeats that check and returns a new
 * definition built from the target.
 */
using System;
using DALSARIO.Library.Serialization.Core.Types;

namespace DALSARIO.Library.Serialization.TypeMapping
{
    public class TypeMapping : IMappingDefinition
    {
        private readonly PureTypeDefinition _next;
        private readonly PureTypeDefinition _old;

        public TypeMapping(PureTypeDefinition old, PureTypeDefinition next)
        {
            _old = old;
            _next = next;
        }

        /// <summary>
        /// Renames a type within one assembly, keeping assembly name and version unchanged.
        /// </summary>
        public TypeMapping(string assembly, string oldType, string newType, Version version)
            : this(new PureTypeDefinition(oldType, assembly, version), new PureTypeDefinition(newType, assembly,
                version))
        {
        }

        public bool IsApplicable(PureTypeDefinition type)
        {
            return type.Assembly == _old.Assembly &&
                   type.QualifiedName == _old.QualifiedName &&
                   !IsLaterVersion(type.AssemblyVersion);
        }

        private bool IsLaterVersion(Version version)
        {
            var old = _old.AssemblyVersion;
            if (version.Major < old.Major)
                return false;
            if (version.Major > old.Major)
                return true;
            if (version.Minor < old.Minor)
                return false;
            if (version.Minor > old.Minor)
                return true;
            if (version.Build < old.Build)
                return false;
            if (version.Build > old.Build)
                return true;
            if (version.Revision < old.Revision)
                return false;
            if (version.Revision > old.Revision)
                return true;
            return false;
        }

        public PureTypeDefinition Apply(PureTypeDefinition type)
        {
            if (!IsApplicable(type))
            {
                throw new ArgumentException("Mapping not applicable");
            }

            return new PureTypeDefinition(_next);
        }
    }
}
