/*
 * Holds the three drawing layers for a key plan (two text-bearing table layers and a line-only
 * connector layer) plus layout settings, and persists them in a fixed order: the three layers,
 * then the layout settings. Deserialization fills the existing layer objects in place, so the
 * Layers enumeration returns the same instances after loading.
 */
using System.Collections.Generic;
using System.Windows.Media;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Layers;
using DALSARIO.MiTS.Common.Data.Parameters;

namespace DALSARIO.DraNet.Data.Parameters.Detailing
{
	public class KeyPlanLayers : IMESSerializable, ILayers
	{
		public KeyPlanLayers()
		{
			// Both table layers get text height 500; LineConnect gets line properties only.
			Table = new Layer("Table", Colors.White, true)
			{
				LineProperties = new LineProperties(),
				TextProperties = new TextProperties()
				{
					Height = 500
				},
			};

			NodeTable = new Layer("KeyPlanTable", Colors.Gray, true)
			{
				LineProperties = new LineProperties(),
				TextProperties = new TextProperties()
				{
					Height = 500
				},
			};

			LineConnect = new Layer("LineConnect", Colors.Gray, true)
			{
				LineProperties = new LineProperties(),
			};

			LayoutSettings = new LayoutSettings();
		}

		public LayoutSettings LayoutSettings { get; private set; }

		public Layer Table { get; }


		public Layer NodeTable { get; }

		public Layer LineConnect { get; }

		public IEnumerable<Layer> Layers
		{
			get
			{
				yield return Table;
				yield return NodeTable;
				yield return LineConnect;
			}
		}

		#region IMESSerializable Implementation
		uint IMESSerializable.Version => 2;

		void IMESSerializable.Serialize(IMESSerializer writer)
		{
			writer.Write(Table);
			writer.Write(NodeTable);
			writer.Write(LineConnect);
			writer.Write(LayoutSettings);
		}

		void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
		{
			reader.ReadObject(Table);
			reader.ReadObject(NodeTable);
			reader.ReadObject(LineConnect);
			// Version 1 data ends after the three layers, so LayoutSettings keeps the instance
			// created in the constructor.
			if (version == 1)
				return;
			LayoutSettings = reader.ReadObject<LayoutSettings>();
		}
		#endregion
	}

}
