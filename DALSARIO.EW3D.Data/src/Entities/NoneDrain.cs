/*
 * A slope drain with no width: its total length is zero and it stores no data of its own.
 */
namespace DALSARIO.EW3D.Data.Entities
{
	using Library.Serialization;
	public class NoneDrain : SlopeDrainBase, IMESSerializable
	{
		public override double TotalXLength => 0;
		public NoneDrain()
		{ }
		uint IMESSerializable.Version => 1;
		void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
		{
		}

		void IMESSerializable.Serialize(IMESSerializer writer)
		{
		}

		public override void SerializeNative(IMESSerializer writer)
		{
			base.SerializeNative(writer);
			// this.Version here resolves to the base's public Version, so the native form is two
			// uint values, both 1, and DeserializeNative skips both.
			writer.Write(this.Version);
		}

		public override void DeserializeNative(IMESDeserializer reader)
		{
			base.DeserializeNative(reader);
			reader.ReadUInt32();
		}

		public override string ToString()
		{
			return "No Drain";
		}
	}
}
