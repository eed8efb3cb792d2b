/*
 * Describes the node properties that can be drawn as labels. Only ground level is defined, and
 * only its visibility is persisted.
 */
using System.Collections.Generic;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.Networks.Data;

namespace DALSARIO.DraNet.Data.Parameters
{
	public class NodeProperties : IMESSerializable, IDrawingProperties<INode, NodePropertyEnum>
	{
		public NodeProperties()
		{
			// The label uses the "n3" format plus "m", so a ground level of 12.3456 shows as
			// "12.346m".
			GroundLevel = new DrawingProperty<INode, NodePropertyEnum>(NodePropertyEnum.GL, "GL", (n) => n.GroundLevel.ToString("n3") + "m");
		}
		public string PropertyType => "Node";
		
		public DrawingProperty<INode, NodePropertyEnum> GroundLevel { get; }
		public IEnumerable<DrawingProperty<INode, NodePropertyEnum>> All
		{
			get
			{
				yield return GroundLevel;
			}
		}
		#region IMESSerializable Implementation
		uint IMESSerializable.Version => 2;

		void IMESSerializable.Serialize(IMESSerializer writer)
		{
			writer.Write(GroundLevel.Visible);
		}

		void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
		{
			
			// Version 1 stored a second boolean after the ground level flag; it is read and
			// discarded so the reader moves past it.
			if (version == 1)
			{
				GroundLevel.Visible = reader.ReadBoolean();
				reader.ReadBoolean();
			}
			else
			{
				GroundLevel.Visible = reader.ReadBoolean();
			}
		}

		IEnumerable<IDrawingProperty> IDrawingProperties.All => All;
		#endregion
	}
}
