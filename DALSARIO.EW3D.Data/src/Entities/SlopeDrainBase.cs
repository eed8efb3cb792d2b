/*
 * Base for slope drains with two serialization paths: the native one writes the version and is
 * extended by subclasses after they call base, while the interface one writes nothing.
 */
using DALSARIO.Library.Serialization;
using System;
namespace DALSARIO.EW3D.Data.Entities
{
	public abstract class SlopeDrainBase : ISlopeDrain, IMESSerializable
	{
		public abstract double TotalXLength { get; }

		public virtual void DeserializeNative(IMESDeserializer reader)
		{
			reader.ReadUInt32();
		}

		public virtual void SerializeNative(IMESSerializer writer)
		{
			writer.Write(this.Version);
		}

		public uint Version => 1;

		public void Deserialize(IMESDeserializer reader, uint version)
		{ }

		public void Serialize(IMESSerializer writer)
		{ }
	}
}
