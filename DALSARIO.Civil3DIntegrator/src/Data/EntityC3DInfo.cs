/*
 * Holds a reference to a drawing object as a handle plus a display name, and writes and reads both
 * in that order through the serializer. Equality and hashing use only the handle, so two instances
 * with the same handle but different names compare equal and fall in the same hash bucket.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using DALSARIO.Library.Serialization;

namespace DALSARIO.Civil3DIntegrator.Data
{
    public class EntityC3DInfo : IMESSerializable
    {
        /// <summary>
        /// Builds a new instance on every access, so callers never share or change one common
        /// default object.
        /// </summary>
        public static EntityC3DInfo Default => new EntityC3DInfo();

        public Handle Handle { get; private set; }
        public string Name { get; private set; }

        public EntityC3DInfo()
        {

        }

        /// <summary>
        /// Uses handle value zero, so every instance built from a name alone is equal to every
        /// other instance built with handle zero.
        /// </summary>
        public EntityC3DInfo(string partName) : this(new Handle(0), partName)
        { }

        public EntityC3DInfo(Handle handle, string name)
        {
            Handle = handle;
            Name = name;
        }

        #region equality
        public override bool Equals(object obj)
        {
            if (!(obj is EntityC3DInfo euObj)) { return false; }
            return Equals(euObj);
        }

        private bool Equals(EntityC3DInfo other)
        {
            return Handle.Equals(other.Handle);
        }

        public static bool operator ==(EntityC3DInfo a, EntityC3DInfo b)
        {
            return object.Equals(a, b);
        }

        public static bool operator !=(EntityC3DInfo a, EntityC3DInfo b)
        {
            return !(a == b);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                return Handle.GetHashCode();
            }
        }
        #endregion

        #region Serialization

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(Handle.Value);
            writer.Write(Name);
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            Handle = new Handle(reader.ReadInt64());
            Name = reader.ReadString();
        }

        public uint Version => 1;
        #endregion
    }
}
