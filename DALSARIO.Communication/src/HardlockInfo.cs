using DALSARIO.Communication.Enums;
using System;
using System.Collections.Generic;

namespace DALSARIO.Communication
{
    /// <summary>
    /// What was read from one key: its identity, the apps it unlocks, its timer data and whether
    /// it is barred.
    /// </summary>
    public class HardlockInfo
    {
        /// <summary>
        /// Chains to the shorter constructor and then sets DeviceName; the shorter one leaves
        /// DeviceName null.
        /// </summary>
        public HardlockInfo(string deviceName, int serialNumber, DeviceEnum deviceType, List<AppEnum> availableApps,
            string hardlockID, string customerName, DateTime manufactureDate, TimerFunction timerFunction,
            _data_out_timer timerInfo, ConnectedDongleStatus barredCondition)
            : this(serialNumber, deviceType, availableApps, hardlockID, customerName, manufactureDate, timerFunction, timerInfo, barredCondition)
        {
            DeviceName = deviceName;
        }

        public HardlockInfo(int serialNumber, DeviceEnum deviceType, List<AppEnum> availableApps,
            string hardlockID, string customerName, DateTime manufactureDate, TimerFunction timerFunction,
            _data_out_timer timerInfo, ConnectedDongleStatus barredCondition)
        {
            SerialNumber = serialNumber;
            DeviceType = deviceType;
            // The list is kept by reference, so later changes by the caller show through
            // AvailableApps.
            AvailableApps = availableApps;
            HardlockID = hardlockID;
            CustomerName = customerName;
            ManufactureDate = manufactureDate;
            TimerFunction = timerFunction;
            TimerInfo = timerInfo;
            BarredCondition = barredCondition;
        }

        public string DeviceName { get; }
        public int SerialNumber { get; }
        public DeviceEnum DeviceType { get; }
        public List<AppEnum> AvailableApps { get; }
        public string HardlockID { get; }
        public string CustomerName { get; }
        public DateTime ManufactureDate { get; }
        public TimerFunction TimerFunction { get; }
        public _data_out_timer TimerInfo { get; }
        /// <summary>
        /// The only settable property, so the barred state can be updated after the key was read;
        /// everything else is fixed at construction.
        /// </summary>
        public ConnectedDongleStatus BarredCondition { get; set; }
    }
}
