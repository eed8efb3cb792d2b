using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;

namespace DALSARIO.EW3D.Data.Parameters
{
    /// <summary>
    /// Settings of the slope classification output. It holds no values yet: it keeps its place
    /// (version 1, empty) in the saved parameters.
    /// </summary>
    public class SlopeClassificationParams : ObservableObject, IMESSerializable
    {
        uint IMESSerializable.Version => 1;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
        }
    }
}
