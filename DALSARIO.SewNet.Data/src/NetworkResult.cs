/*
 * Holds the per-sewer results of one network and writes or reads them as a single list through the
 * MES serializer.
 */
using DALSARIO.Library.Serialization;
using DALSARIO.Library.Serialization.SerializationMethods;
using System.Collections.Generic;

namespace DALSARIO.SewNet.Data
{
    public class NetworkResult : IMESSerializable
    {
        public IList<SewerResult> Sewers { get; private set; } = new List<SewerResult>();
        uint IMESSerializable.Version { get; } = 2;

        void IMESSerializable.Serialize(IMESSerializer writer) => writer.Write(Sewers);

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            reader.ReadListIntoCollection(Sewers);
            // A version 1 list is still read, so the reader moves past it, and is then dropped for
            // an empty list.
            if (version == 1)
                Sewers = [];
        }
    }
}
