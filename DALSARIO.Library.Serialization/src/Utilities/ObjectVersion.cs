/*
 * A version record made of a number, an optional base version and an optional type definition,
 * forming a chain through BaseVersion. Its serialized form starts with its own format marker
 * instead of relying on the interface Version, which throws. Equality and hashing walk the whole
 * base chain.
 */
using DALSARIO.Library.Serialization.Core.Types;

namespace DALSARIO.Library.Serialization.Utilities
{
    [SelfDefinedEquality]
    public sealed class ObjectVersion : IMESSerializable
    {
        public ObjectVersion(uint number, ObjectVersion baseVersion = null, TypeDefinition type = null)
        {
            Number = number;
            BaseVersion = baseVersion;
            Type = type;
        }

        /// <summary>
        /// Lets reflective instantiation, such as the parameterless path in
        /// DefaultClassInstantiator.Instantiate, create an empty instance for Deserialize to fill.
        /// </summary>
        private ObjectVersion() { }

        public uint Number { get; private set; }
        
        public ObjectVersion BaseVersion { get; private set; }

        public TypeDefinition Type { get; private set; }

        uint IMESSerializable.Version { get { throw new System.NotSupportedException("ObjectVersion does not have a version."); } }
        
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(2);
            writer.Write(Number);
            writer.Write(BaseVersion);
            writer.Write(Type);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            var format = reader.ReadInt32();

            Number = reader.ReadUInt32();
            BaseVersion = reader.ReadObject<ObjectVersion>();
            // Format 1 data carries no type, so Type stays null for it.
            if (format > 1)
            {
                Type = reader.ReadObject<TypeDefinition>();
            }
        }

        public override bool Equals(object obj)
        {
            var version = obj as ObjectVersion;
            if (version == null)
            {
                return false;
            }

            return Number == version.Number
                   && Equals(BaseVersion, version.BaseVersion)
                   && Equals(Type, version.Type);
        }

        public override int GetHashCode()
        {
            var hash = Number.GetHashCode();
            if (BaseVersion != null)
            {
                // Example: number 5 on a base with number 4 and no types hashes to 5 ^ (4 << 3) =
                // 37.
                hash ^= BaseVersion.GetHashCode() << 3;
            }

            if (Type != null)
            {
                hash ^= Type.GetHashCode();
            }

            return hash;
        }
    }
}
