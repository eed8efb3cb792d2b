/*
 * Wraps the list of designed drains and serializes each one with its runtime type, so Deserialize
 * can rebuild the right Drain subclasses. Version 2 writes the same bytes as version 1 after the
 * version number.
 */
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.Dranet.DranetEngine
{
	public class Result : Utilities.Interface.IMESSerialize
	{
		public Result():this(new List<DrainInfo.Drain>())
		{}

		/// <summary>
		/// The params array is copied into a new list.
		/// </summary>
		public Result(params DrainInfo.Drain[] drains):this(drains.ToList())
		{

		}

		public Result(List<DrainInfo.Drain> drains)
		{
			DrainList = drains;
		}


		public List<DrainInfo.Drain> DrainList { get; set; }

		#region Serialize

		public int Version => 2;

		private void Serialize1(System.IO.BinaryWriter binaryWriter)
		{
			Utilities.SerializeHelper.SerializeWithTypes(DrainList, binaryWriter);
		}

		private void Serialize2(System.IO.BinaryWriter binaryWriter)
		{
			Serialize1(binaryWriter);
		}


		public void Serialize(System.IO.BinaryWriter writer)
		{
			writer.Write(Version);
			// Version is the constant 2, so only the version 2 branch runs when writing.
			switch (Version)
			{
				case 1:
					Serialize1(writer);
					break;
				case 2:
					Serialize2(writer);
					break;
				default:
					throw new Utilities.SerializeVersionNotFound(Version);
			}
		}


		private void Deserialize1(System.IO.BinaryReader reader)
		{
			// Reads back the typed list that SerializeWithTypes wrote.
			DrainList = Utilities.SerializeHelper.DeserializeListWithTypes<DrainInfo.Drain>(reader);
		}

		private void Deserialize2(System.IO.BinaryReader reader)
		{
			Deserialize1(reader);
		}

		public void Deserialize(System.IO.BinaryReader reader)
		{

			var version = reader.ReadInt32();
			// Both known versions share one payload layout; any other version throws.
			switch (version)
			{
				case 1:
					Deserialize1(reader);
					break;
				case 2:
					Deserialize2(reader);
					break;
				default:
					throw new Utilities.SerializeVersionNotFound(version);
			}

			if (version == 1)
			{
				DrainList = new List<DrainInfo.Drain>();
			}
		}



		#endregion
	}
}
