/*
 * A marked 3D platform outline that serializes its mark followed by its 3D polygon.
 */
namespace DALSARIO.EW3D.Data.Entities
{
	using System;
	using System.ComponentModel;
	using Geometry;
	using MiTS.Common.Data;
	using Library.Serialization;

	public class IntermediatePlatform : IMarkedEntity
	{
		public IntermediatePlatform()
		{ }

		public string Mark { get; set; }

		public Polygon3D Shape3D { get; set; }
		
		public uint Version => 1;

		public event PropertyChangedEventHandler PropertyChanged;

		#region serialization IO

		/// <summary>
		/// Reads in the order Serialize writes them, mark then polygon; the version is ignored.
		/// </summary>
		public void Deserialize(IMESDeserializer reader, uint version)
		{
			this.Mark = reader.ReadString();
			this.Shape3D = GeometrySerialization.DeserializePolygon3D(reader);
		}

		public void Serialize(IMESSerializer writer)
		{
			writer.Write(this.Mark);
			GeometrySerialization.Serialize(writer, this.Shape3D);
		}
		#endregion
	}
}
