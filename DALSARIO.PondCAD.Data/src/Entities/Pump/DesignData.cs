/*
 * Holds the design inputs for a pump design: rainfall events, the post-development catchment,
 * storage sizing and pump levels. The constructor builds each part and subscribes to rainfall and
 * storage changes. A rainfall edit clears the catchment's rainfall results, and a storage edit
 * copies the storage's maximum water level into both pump levels. Serialization writes the four
 * parts in a fixed order, and Deserialize swaps in new instances and moves the subscriptions to
 * them.
 */
using System.ComponentModel;
using DALSARIO.DraNet.Data.IDF;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.PondCAD.Data.Entities.Catchment;
using DALSARIO.PondCAD.Data.Entities.Storage;
using DALSARIO.PondCAD.Engine;

namespace DALSARIO.PondCAD.Data.Entities.Pump
{
    /// <summary>
    /// Top-level design inputs; creating one adds a 5-year minor and a 100-year major rainfall
    /// event.
    /// </summary>
    public class DesignData : ObservableObject, IDesignData, IMESSerializable
    {
        public DesignData()
        {
            RainfallData = new RainfallData();
            // The two events are added before the rainfall handler is attached below, so they do
            // not trigger it; that matters because the handler uses PostDev, which is still null
            // at this point.
            RainfallData.AddARIEvents("Minor Event", ARIValues.FiveYears);
            RainfallData.AddARIEvents("Major Event", ARIValues.OneHundredYears);

            PostDev = new DevelopmentAreaInfo();
            StorageSizing = new StorageSizing();
            RaisePropertyChanged(nameof(StorageSizing));
            PumpData = new PumpDesignData();

            RainfallData.PropertyChanged += OnRainfallDataChanged;
            // Each storage change resets both pump levels to the storage's top water level.
            StorageSizing.PropertyChanged += OnStorageSizingChanged;


            RaisePropertyChanged(nameof(PostDev));
        }

        private void OnStorageSizingChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any property change on the storage, not only its water level, overwrites both pump
            // levels, replacing any values set on them earlier.
            PumpData.HighestWaterLevel = StorageSizing.MaxWaterLevel;
            PumpData.PumpedWaterLevel = StorageSizing.MaxWaterLevel;
        }

        private void OnRainfallDataChanged(object sender, PropertyChangedEventArgs e)
        {
            // Cached rainfall results on the catchment no longer match changed rainfall data.
            PostDev.ClearRainfallOutput();
        }

        public uint Version => 1;

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(RainfallData);
            writer.Write(PostDev);
            writer.Write(StorageSizing);
            writer.Write(PumpData);
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            // The handlers come off the old instances because these properties are about to be
            // replaced. The finally block then attaches them to whichever instances are current,
            // which are still the old ones if reading fails before a property is assigned.
            RainfallData.PropertyChanged -= OnRainfallDataChanged;
            StorageSizing.PropertyChanged -= OnStorageSizingChanged;
            try
            {
                // Read order must match Serialize exactly.
                RainfallData = reader.ReadObject<RainfallData>();
                PostDev = reader.ReadObject<DevelopmentAreaInfo>();
                StorageSizing = reader.ReadObject<StorageSizing>();
                PumpData = reader.ReadObject<PumpDesignData>();
            }
            finally
            {
                RainfallData.PropertyChanged += OnRainfallDataChanged;
                StorageSizing.PropertyChanged += OnStorageSizingChanged;
            }
        }

        /// <summary>
        /// Rainfall data
        /// </summary>
        public RainfallData RainfallData { get { return Get<RainfallData>(); } private set { Set(value); } }
        /// <summary>
        /// Developed area info
        /// </summary>
        public DevelopmentAreaInfo PostDev { get { return Get<DevelopmentAreaInfo>(); } private set { Set(value); } }
        /// <summary>
        /// Storage Calculator
        /// </summary>
        public StorageSizing StorageSizing { get { return Get<StorageSizing>(); } private set { Set(value); } }

        public PumpDesignData PumpData { get { return Get<PumpDesignData>(); } private set { Set(value); } }
    }
}
