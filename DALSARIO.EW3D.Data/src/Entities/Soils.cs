/*
 * Keeps an observable collection of BoreHoleInfo entries, writes it as one list and reads it back
 * into the same collection instance, so the BoreHoleInfos object is never replaced. LayerCount
 * reports the smallest soil composition count among the entries.
 */
using System.Linq;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.Library.Serialization;
using DALSARIO.Library.Serialization.SerializationMethods;

namespace DALSARIO.EW3D.Data.Entities
{
    public class Soils : ObservableObject, IMESSerializable
    {
        public ObservableCollectionEx<BoreHoleInfo> BoreHoleInfos { get; }

        public Soils()
        {
            BoreHoleInfos = new ObservableCollectionEx<BoreHoleInfo>();
            RaisePropertyChanged("BoreHoleInfos");
        }

        /// <summary>
        /// Smallest SoilComposition count over all bore holes; for example, counts 3, 5 and 4 give
        /// 3. Enumerable.Min throws InvalidOperationException when there are no bore holes.
        /// </summary>
        public int LayerCount => BoreHoleInfos.Min(bh => bh.SoilComposition.Count);

        public uint Version => 1;

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(BoreHoleInfos);
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            reader.ReadListIntoCollection(BoreHoleInfos, null);
        }
    }
}
