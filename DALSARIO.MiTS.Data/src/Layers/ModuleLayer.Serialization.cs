using DALSARIO.Library.Serialization;

namespace DALSARIO.MiTS.Data.Layers
{
    /// <summary>
    /// A module layer is a view of its Source, so saving and loading it go through to the Source
    /// layer as well.
    /// </summary>
    public partial class ModuleLayer
    {
        uint IMESSerializable.Version => Source.Version;

        void IMESSerializable.Serialize(IMESSerializer writer) => Source.Serialize(writer);

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version) => Source.Deserialize(reader, version);
    }
}
