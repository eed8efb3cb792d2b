/*
 * Describes a possibly generic type as a PureTypeDefinition plus an ordered list of argument
 * TypeDefinitions, forming a tree for nested generics. Equals and EqualsIgnoreVersion share
 * EqualWith and differ only in whether assembly versions are compared at each node. When
 * serialized, the pure type and each argument are written as nested objects, so the serializer's
 * cache can share repeated definitions.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using DALSARIO.Library.Serialization.Utilities;

namespace DALSARIO.Library.Serialization.Core.Types
{
    [SelfDefinedEquality]
    public sealed class TypeDefinition : IMESSerializable
    {
        public PureTypeDefinition PureType { get; private set; }
        public IList<TypeDefinition> TypeParameters { get; private set; }

        /// <summary>
        /// Built through the container, so each distinct runtime type, including each generic
        /// argument, maps to one cached definition; a non-generic type gets an empty list.
        /// </summary>
        public TypeDefinition(Type type, TypeDefinitionContainer container) : this(container.GetPureType(type), type.GetGenericArguments().Select(container.GetType).ToList()) { }

        public TypeDefinition(PureTypeDefinition type, IList<TypeDefinition> parameters)
        {
            PureType = type;
            TypeParameters = parameters;
        }

        public TypeDefinition(PureTypeDefinition type) : this(type, new List<TypeDefinition>()) { }

        private TypeDefinition() { }

        public override bool Equals(object obj)
        {
            var other = obj as TypeDefinition;
            return EqualWith(other, (o, t) => o.Equals(t), (o, t) => o.Equals(t));
        }

        public bool EqualsIgnoreVersion(TypeDefinition other)
        {
            return EqualWith(other, (o, t) => o.EqualsIgnoreVersion(t), (o, t) => o.EqualsIgnoreVersion(t));
        }

        private bool EqualWith(TypeDefinition other, Func<TypeDefinition, TypeDefinition, bool> outer, Func<PureTypeDefinition, PureTypeDefinition, bool> inner)
        {
            // The pure-type and count checks come before the argument loop; e.g.
            // Dictionary<string,int> against Dictionary<string,long> passes both, then fails at
            // index 1.
            if (other == null || !inner(other.PureType, PureType) || other.TypeParameters.Count != TypeParameters.Count) return false;
            for (int i = 0; i < TypeParameters.Count; i++)
            {
                if (!outer(other.TypeParameters[i], TypeParameters[i])) return false;
            }
            return true;
        }

        public override int GetHashCode()
        {
            // XOR ignores argument order, so Dictionary<A,B> and Dictionary<B,A> hash alike;
            // Equals still tells them apart by position.
            int hash = PureType.GetHashCode();
            foreach (var type in TypeParameters)
            {
                hash ^= type.GetHashCode();
            }
            return hash;
        }

        public override string ToString()
        {
            string toReturn = PureType.ToString();
            if (TypeParameters.Any())
            {
                // Appends a backtick, the argument count, and the arguments' own strings in
                // brackets, joined by commas.
                toReturn += $"`{TypeParameters.Count}["+string.Join(",", TypeParameters)+"]";
            }
            return toReturn;
        }

        #region IMESSerializable

        uint IMESSerializable.Version => 1;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(PureType);
            // The count precedes the arguments so Deserialize knows how many nested objects to
            // read.
            writer.Write(TypeParameters.Count);
            foreach (var parameter in TypeParameters)
            {
                writer.Write(parameter);
            }
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {

            // Reads in the order Serialize wrote: pure type, count, then each argument.
            PureType = reader.ReadObject<PureTypeDefinition>();

            TypeParameters = new List<TypeDefinition>();
            var count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                TypeParameters.Add(reader.ReadObject<TypeDefinition>());
            }
        }

        #endregion IMESSerializable
    }
}
