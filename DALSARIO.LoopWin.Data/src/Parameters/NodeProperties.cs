/*
 * Defines the two node labels that can be drawn, ground level and water demand. Each is a
 * DrawingProperty that formats a value from an INode. Only their Visible flags are persisted. All
 * yields both in a fixed order and also serves the non-generic IDrawingProperties interface.
 */
using DALSARIO.Library.Serialization;
using DALSARIO.LoopWin.Data.Entities;
using DALSARIO.MiTS.Common.Data.Parameters;
using System;
using System.Collections.Generic;

namespace DALSARIO.LoopWin.Data.Parameters
{
    public class NodeProperties : IMESSerializable, IDrawingProperties<INode, NodePropertyEnum>
    {
        public NodeProperties()
        {
            // The n3 format gives three decimals with group separators, so a ground level of 12.5
            // draws as 12.500m; separators depend on the current culture.
            GroundLevel = new DrawingProperty<INode, NodePropertyEnum>(
                key: NodePropertyEnum.GroundLevel,
                label: "GL",
                getter: n => n.GroundLevel.ToString("n3") + "m");

            WaterDemand = new DrawingProperty<INode, NodePropertyEnum>(
                key: NodePropertyEnum.WD,
                label: "WD",
                getter: n => n.WaterDemand.ToString("n3") + "L/s");
        }

        public string PropertyType => "Node";

        public DrawingProperty<INode, NodePropertyEnum> GroundLevel { get; }
        public DrawingProperty<INode, NodePropertyEnum> WaterDemand { get; }

        public IEnumerable<DrawingProperty<INode, NodePropertyEnum>> All
        {
            get
            {
                yield return GroundLevel;
                yield return WaterDemand;
            }
        }

        #region Serialization

        uint IMESSerializable.Version => 1;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            // Only visibility is saved, because keys, labels and getters come from the
            // constructor. The read order in Deserialize must match.
            writer.Write(GroundLevel.Visible);
            writer.Write(WaterDemand.Visible);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            GroundLevel.Visible = reader.ReadBoolean();
            WaterDemand.Visible = reader.ReadBoolean();
        }

        IEnumerable<IDrawingProperty> IDrawingProperties.All => All;

        #endregion
    }
}
