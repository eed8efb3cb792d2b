/*
 * Lists the Node properties that can be drawn as labels, which is only ground level, and persists
 * whether that label is visible.
 */
using DALSARIO.SewNet.Data.Entities;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.Library.Serialization;
using System;
using System.Collections.Generic;

namespace DALSARIO.SewNet.Data.Parameters
{
    public class NodeProperties : IMESSerializable, IDrawingProperties<Node, NodePropertyEnum>
    {
        public NodeProperties()
        {
            // The label formatter uses "n3", giving three decimals with group separators, then
            // appends "m"; a ground level of 12.3456 becomes "12.346m" in an invariant-style
            // culture.
            GroundLevel = new DrawingProperty<Node, NodePropertyEnum>(NodePropertyEnum.GroundLevel, "GL", n => n.GroundLevel.ToString("n3")
                + "m");
        }

        public string PropertyType => "Node";

        public DrawingProperty<Node, NodePropertyEnum> GroundLevel { get; }

        public IEnumerable<DrawingProperty<Node, NodePropertyEnum>> All
        {
            get
            {
                yield return GroundLevel;
            }
        }

        uint IMESSerializable.Version => 2;

        IEnumerable<IDrawingProperty> IDrawingProperties.All => All;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(GroundLevel.Visible);
        }

        /// <summary>
        /// Version 1 streams held a second boolean after the visibility flag; it is read and
        /// discarded so that the objects after this one start at the right position.
        /// </summary>
        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            GroundLevel.Visible = reader.ReadBoolean();
            if (version == 1)
            {
                reader.ReadBoolean();
            }
        }
    }
}
