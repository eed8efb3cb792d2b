/*
 * Identifies the non-generic part of a type by full name, assembly name and assembly version, and
 * serializes them as three strings. Equals compares all three, while EqualsIgnoreVersion lets data
 * written against another assembly version still match. The hash is computed lazily and kept.
 */
using System;
using System.Linq;

using DALSARIO.Library.Serialization.Utilities;

namespace DALSARIO.Library.Serialization.Core.Types
{
    [SelfDefinedEquality]
    public sealed class PureTypeDefinition : IMESSerializable
    {
        private int _hash;

        public string QualifiedName { get; private set; }
        public string Assembly { get; private set; }
        public Version AssemblyVersion { get; private set; }

        /// <summary>
        /// Cuts the full name at the first '[', dropping closed generic arguments; e.g. a List of
        /// int becomes System.Collections.Generic.List`1.
        /// </summary>
        public PureTypeDefinition(Type type) : this(new string(type.FullName.TakeWhile(c => c != '[').ToArray()), type.Assembly.GetName().Name, type.Assembly.GetName().Version) { }

        public PureTypeDefinition(string type, string assembly, Version version)
        {
            if (string.IsNullOrWhiteSpace(assembly)) throw new ArgumentException("Invalid assembly name.");
            if (string.IsNullOrWhiteSpace(type)) throw new ArgumentException("Invalid type name.");

            QualifiedName = type;
            Assembly = assembly;
            AssemblyVersion = version;
        }

        public PureTypeDefinition(PureTypeDefinition source) : this(source.QualifiedName, source.Assembly, source.AssemblyVersion)
        {
            // Copying the cached hash is valid because all three inputs are identical.
            _hash = source._hash;
        }

        /// <summary>
        /// Leaves every property null until Deserialize fills them.
        /// </summary>
        private PureTypeDefinition() { }

        public override bool Equals(object obj)
        {
            if (obj == this) return true;
            var other = obj as PureTypeDefinition;
            // With a null other, EqualsIgnoreVersion returns false first, so AssemblyVersion is
            // never read from it.
            return EqualsIgnoreVersion(other) && other.AssemblyVersion.Equals(AssemblyVersion);
        }

        public bool EqualsIgnoreVersion(PureTypeDefinition other)
        {
            if (other == this) return true;
            return other != null && other.QualifiedName == QualifiedName && other.Assembly == Assembly;
        }

        public override int GetHashCode()
        {
            // Zero means not yet computed, so a hash that is itself zero is recomputed on each
            // call.
            if (_hash == 0)
            {
                _hash = QualifiedName.GetHashCode() ^ Assembly.GetHashCode() ^ AssemblyVersion.GetHashCode();
            }
            return _hash;
        }

        public override string ToString()
        {
            return $"{QualifiedName}, {Assembly}";
        }

        #region IMESSerializable

        uint IMESSerializable.Version => 1;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(QualifiedName);
            writer.Write(Assembly);
            // The version is written as text and parsed back by the Version string constructor in
            // Deserialize.
            writer.Write(AssemblyVersion.ToString());
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            QualifiedName = reader.ReadString();
            Assembly = reader.ReadString();
            AssemblyVersion = new Version(reader.ReadString());
            // Clears the cached hash because the identifying values have just changed.
            _hash = 0;
        }

        #endregion IMESSerializable
    }
}
