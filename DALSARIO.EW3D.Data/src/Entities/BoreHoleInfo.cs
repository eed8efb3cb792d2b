/*
 * Models a borehole as an observable entity with a mark, a plan position and an ordered list of
 * soil layers, and persists those three in a fixed order. Any change to the soil list raises a
 * property change named SoilMonitor, so observers of the borehole hear about layer edits without
 * subscribing to the collection. Deserialize detaches that handler while it refills the list, and
 * Create returns a borehole seeded with one layer.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Entities;
using DALSARIO.Library.Serialization;
using System.Collections.Specialized;
using DALSARIO.MiTS.Common.Data.Serialization;
using DALSARIO.Geometry;
using System.ComponentModel;

namespace DALSARIO.EW3D.Data.Entities
{
    public class BoreHoleInfo : ObservableObject, IMarkedEntity, IMESSerializable, INotifyPropertyChanged, IPointEntity
    {
        public string Mark { get => Get<string>(nameof(Mark)); set => Set(value, property: nameof(Mark)); }
        public PointD Position { get => Get<PointD>(nameof(Position)); set => Set(value, nameof(Position)); }
        /// <summary>
        /// Get-only, so the collection instance lasts as long as the object; Deserialize and Create
        /// fill it in place rather than replacing it.
        /// </summary>
        public ObservableCollectionEx<SoilInfo> SoilComposition { get; }

        private object SoilMonitor => null;
        
        public BoreHoleInfo()
        {
            SoilComposition = new ObservableCollectionEx<SoilInfo>();
            RaisePropertyChanged(nameof(SoilComposition));

            SoilComposition.CollectionChanged += OnCollectionChanged;
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(SoilMonitor));
        }

        #region Serialization
        public uint Version => 1;

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(Mark);
            writer.Write(Position);
            writer.Write(SoilComposition);
        }
        
        public void Deserialize(IMESDeserializer reader, uint version)
        {
            // Detached so refilling the list raises no SoilMonitor change per layer; it is
            // re-attached once all three values are read, in the same order Serialize wrote them.
            SoilComposition.CollectionChanged -= OnCollectionChanged;

            Mark = reader.ReadString();
            Position = reader.Read<DALSARIO.Geometry.PointD>();
            reader.ReadListIntoCollection(SoilComposition);

            SoilComposition.CollectionChanged += OnCollectionChanged;
        }
        #endregion


        public static BoreHoleInfo Create(string boreholeMark, PointD position, string extraLayer, double extraLayerDepth)
        {
            // The SoilComposition initializer adds the single layer to the collection the
            // constructor created.
            var bh = new BoreHoleInfo
            {
                Mark = boreholeMark,
                Position = position,

                SoilComposition =
                {
                    new SoilInfo { Mark = extraLayer, Depth = extraLayerDepth }
                }
            };

            return bh;
        }
    }
}
