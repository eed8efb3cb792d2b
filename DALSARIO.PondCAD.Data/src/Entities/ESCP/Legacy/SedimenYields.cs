/*
 * Keeps old per-zone sediment-yield rows readable. Total sums the Y of all zones and is 0 for an
 * empty list. Only the Zones collection is saved and read.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.Library.Serialization;
using System;
using System.Linq;

namespace DALSARIO.PondCAD.Data.Entities.ESCP.Legacy
{
    [Obsolete("Maintain only for deserialization purpose")]
    public class SedimenYields : ObservableObject, IMESSerializable
    {
        public ObservableCollectionEx<SedimenYieldData> Zones { get; }

        /// <summary>
        /// The Delegator attribute ties Total's notification to the Y of the items in Zones.
        /// </summary>
        [Delegator(nameof(Zones), "**items**", nameof(SedimenYieldData.Y))]
        public double Total
        {
            get { return this.Zones.Sum(zone => zone.Y); }
        }

        public SedimenYields()
        {
            this.Zones = new ObservableCollectionEx<SedimenYieldData>();
            this.RaisePropertyChanged(nameof(this.Zones));
        }

        public uint Version
        {
            get { return 1; }
        }

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(this.Zones);
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            // Reads into the collection created by the constructor, because Zones has no setter.
            reader.ReadListIntoCollection(this.Zones);
        }       
    }
}
