/*
 * An empty result at version 1 whose Serialize writes nothing and whose Deserialize reads nothing.
 */
using DALSARIO.Library.Serialization;

namespace DALSARIO.EW3D.Data.Result
{
    public class DEMResults : IMESSerializable
    {
        public DEMResults()
        {
            
        }
        public uint Version => 1;
        public void Deserialize(IMESDeserializer reader, uint version)
        {

        }

        public void Serialize(IMESSerializer writer)
        {
        
        }
    }
}
