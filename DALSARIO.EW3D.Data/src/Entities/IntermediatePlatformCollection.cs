/*
 * An observable list of intermediate platforms that serializes as a single list and deserializes
 * by reading that list back into itself.
 */
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.Library.Serialization;
using System;
using System.Linq;

namespace DALSARIO.EW3D.Data.Entities
{
	public class IntermediatePlatformCollection : ObservableCollectionEx<IntermediatePlatform>, IMESSerializable
	{
		public event EventHandler PlatformsImported;

		public uint Version => 1;

		public void Serialize(IMESSerializer writer)
		{
			writer.Write(this.ToList());
		}

		public void Deserialize(IMESDeserializer reader, uint version)
		{
			reader.ReadListIntoCollection(this, null);
		}
	}
}
