using DALSARIO.Communication.Enums;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.Communication
{
    /// <summary>
    /// Reads the 8-byte device ID that the issuer writes to a key: byte 0 is the DeviceEnum value,
    /// bytes 1-2 the serial number (little-endian), and each set bit i of bytes 3-7 unlocks
    /// (AppEnum)i, the same bit order as the app list that GetApps reads.
    /// </summary>
    internal class BidInfo
    {
        public BidInfo(byte[] bID)
        {
            DeviceType = (DeviceEnum)bID[0];
            SerialNumber = BitConverter.ToUInt16(bID, 1);
            var bits = new BitArray(bID.Skip(3).ToArray());
            AvailableApps = Enumerable.Range(0, bits.Count).Where(i => bits[i]).Select(i => (AppEnum)i).ToList();
        }

        public DeviceEnum DeviceType { get; }

        public int SerialNumber { get; }

        public List<AppEnum> AvailableApps { get; }
    }
}
