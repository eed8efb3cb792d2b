/*
 * Keeps an observable list of CutLine objects. It shifts every line by one offset through each
 * line's Translate. The list is serialized as a whole and read back into this same instance.
 */
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.Library.Serialization;
using System.Linq;

namespace DALSARIO.EW3D.Data.Entities
{
    public class CutLineCollection : ObservableCollectionEx<CutLine>, IMESSerializable
    {
        public void BatchMove(PointD singleOffset)
        {
            foreach (var cutLine in this)
            {
                cutLine.Translate(singleOffset);
            }
        }

        public uint Version => 1;
        public void Serialize(IMESSerializer writer)
        {
            writer.Write(this.ToList());
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            reader.ReadListIntoCollection(this);
        }
    }
}
