/*
 * Records a slope polygon together with the platform edge and slope settings it came from, all
 * fixed by the constructor. Its serialization writes and reads nothing, and the parameterless
 * constructor leaves all three properties null.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.Geometry;
using System;
using DALSARIO.MiTS.Common.Data.Entities;

namespace DALSARIO.EW3D.Data.Entities
{
	public class SlopePlatform : ObservableObject, IMESSerializable, IPolygonEntity
	{
		[Obsolete("Serialization purpose")]
		public SlopePlatform()
		{ }

		public SlopePlatform(PolygonD shape, PlatformEdge edge, SlopeProperties properties)
		{
			Shape = shape;
			OriginatingEdge = edge;
			Properties = properties;
		}

		public PlatformEdge OriginatingEdge { get; private set; }

		public SlopeProperties Properties { get; private set; }
		
		public PolygonD Shape { get; private set; }
		
		public uint Version => 1;

		public void Serialize(IMESSerializer writer)
		{ }

		public void Deserialize(IMESDeserializer reader, uint version)
		{ }
	}
}
