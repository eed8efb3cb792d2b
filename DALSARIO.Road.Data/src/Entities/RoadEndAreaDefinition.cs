/*
 * An end-area definition bound to one road string, and only that road is serialized. The
 * parameterless constructor leaves Road null until Deserialize reads it.
 */
using DALSARIO.EW3D.Data.Volume;
using DALSARIO.Library.Serialization;

namespace DALSARIO.Road.Data.Entities
{
    public class RoadEndAreaDefinition :  EndAreaDefinition, IMESSerializable
    {
        public RoadString Road { get; private set; }

        RoadEndAreaDefinition () {}
        public RoadEndAreaDefinition(RoadString road)
        {
            Road = road;
        }
        #region Implementation of IMESSerializable

        uint IMESSerializable.Version => 1;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Road);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            Road = reader.ReadObject<RoadString>();
        }

        #endregion
    }
}
