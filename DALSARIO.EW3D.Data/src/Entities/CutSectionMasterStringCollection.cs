/*
 * Keeps an observable list of CutSectionMasterString objects. BatchMove shifts each string by one
 * offset through its Translate, which also regenerates that string's cut lines. The list is
 * serialized as a whole and read back into this same instance.
 */
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.Library.Serialization;
using System.Linq;

namespace DALSARIO.EW3D.Data.Entities
{
    public class CutSectionMasterStringCollection : ObservableCollectionEx<CutSectionMasterString>, IMESSerializable
    {
        public void BatchMove(PointD singleOffset)
        {
            foreach (var cutSectMasterStr in this)
            {
                cutSectMasterStr.Translate(singleOffset);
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
