/*
 * Holds a list of EndAreaOutput results together with an IEndAreaDefinition, serialized as the
 * list and then the definition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Library.Serialization;
using DALSARIO.Library.Serialization.SerializationMethods;

namespace DALSARIO.EW3D.Data.Volume
{
    public class EndAreaOutputs : IMESSerializable
    {
        public List<EndAreaOutput> Outputs { get; set; }
        public IEndAreaDefinition Definition { get; set; }

        /// <summary>
        /// Only raises Disposed; nothing is released here.
        /// </summary>
        public void Dispose()
        {
            Disposed?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler Disposed;

        uint IMESSerializable.Version => 2;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Outputs);
            writer.Write(Definition);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            Outputs = reader.ReadList<EndAreaOutput>().ToList();
            Definition = reader.ReadObject<IEndAreaDefinition>();
            // Version-1 streams carry two doubles after the definition. They are read and dropped
            // so the reader stays in step.
            if (version == 1)
            {
                reader.ReadDouble();
                reader.ReadDouble();
            }
        }
    }
}
