/*
 * Marks whether one zone feeds a sediment trapping; Data.GetTotalY skips rows whose Include is
 * false. The zone is set only by a constructor or when loading, and loading replaces it with the
 * Zone object read.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;

namespace DALSARIO.PondCAD.Data.Entities.ESCP
{
    /// <summary>
    /// Class 'ZoneRowInclude' for Entities.ESCP.
    /// </summary>
    public class ZoneRowInclude : ObservableObject, IMESSerializable
    {
        /// <summary>
        /// The default row is a new unnamed zone, included.
        /// </summary>
        public ZoneRowInclude() : this(new Zone(), true)
        {
        }

        public ZoneRowInclude(Zone zone, bool include = true)
        {
            Zone = zone;
            Include = include;
            RaisePropertyChanged("Zone");
        }

        public Zone Zone
        {
            get { return Get<Zone>(); }
            private set { Set(value); }
        }

        public bool Include
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        #region Implementation of IMESSerializable

        public uint Version
        {
            get
            {
                return 1;
            }
        }

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(Zone);
            writer.Write(Include);
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            // A new Zone object from the reader replaces the current one instead of being filled
            // in place.
            Zone = reader.ReadObject<Zone>();
            Include = reader.ReadBoolean();
        }
        #endregion
    }
}
