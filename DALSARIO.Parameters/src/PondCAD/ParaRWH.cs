/*
 * Holds two water usage tables, an indoor list and an outdoor list. Each item has an appliance
 * label, an average amount of water and a unit label. LoadDefaults fills both lists with fixed
 * entries built from the nested string-constant classes. Serialize writes each list as a text
 * marker, a count and three values per item. Deserialize reads version 2 as stored, and reads
 * version 1 while correcting a few old entries. Copying goes through Copy.CopyObject.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Design;
using System.IO;
using System.Windows.Forms.Design;
using System.Xml.Serialization;
using System.ComponentModel;
using DALSARIO.Utilities.Interface;
using DALSARIO.Utilities;


namespace DALSARIO.Parameters.PondCAD
{
    [TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
    public class ParaRWH : IMESSerialize, IMESCopy<ParaRWH>
    {
        /// <summary>
        /// Appliance labels. DeserializeVer1 compares stored labels against these, so changing a
        /// text changes which old entries get corrected; loaded files keep whatever text they
        /// saved.
        /// </summary>
        public static class IndoorTxt
        {
            public const string ToiletSingle = "Toilet - Single Flush";
            public const string ToiletDual = "Toilet - Dual Flush";
            public const string WashingMachineTwin = "Washing Machine - Twin Tub";
            public const string WashingMachineFront = "Washing Machine - Front Loading";
            public const string WashingMachineTop = "Washing Machine - Top Loading";
            public const string Dishwasher = "Dishwasher";
            public const string GeneralCleaning = "General Cleaning";
        }

        public static class OutdoorTxt
        {
            public const string Sprinkle = "Sprinkler or Handheld hose";
            public const string Drip = "Drip System";
            public const string Hosing = "Hosing Paths/Driveway";
            public const string WashCar = "Washing car with a running hose";
        }

        /// <summary>
        /// Unit labels for WaterUsageItem.Unit. The same appliance may appear once per unit, as the
        /// defaults show.
        /// </summary>
        public static class UnitTxt
        {
            public const string UnitFlush = "litres/flush";
            public const string UnitDay = "litres/day";
            public const string UnitWash = "litres/wash";
            public const string UnitLoad = "litres/load";
            public const string UnitMin = "litres/minute";
            public const string UnitHr = "litres/hour";
        }

        List<WaterUsageItem> indoorAppliances;

        /// <summary>
        /// The getter returns the live list, so callers edit it in place. The internal setter
        /// copies the given sequence into a new list, so later changes to the argument do not reach
        /// this instance; a null argument throws from the List constructor.
        /// </summary>
        public IList<WaterUsageItem> Indoor
        {
            get { return indoorAppliances; }
            internal set { indoorAppliances = new List<WaterUsageItem>(value); }
        }

        List<WaterUsageItem> outdoorAppliances;

        public IList<WaterUsageItem> Outdoor
        {
            get { return outdoorAppliances; }
            internal set { outdoorAppliances = new List<WaterUsageItem>(value); }
        }

        public ParaRWH()
        {
            LoadDefaults();
        }

        public void LoadDefaults()
        {
            // Entries with the same appliance but different units are separate rows, e.g. single
            // flush toilet at 9 litres/flush and again at 120 litres/day. Nothing here removes
            // duplicates or links the rows.
            indoorAppliances = new List<WaterUsageItem>
            {
                new WaterUsageItem { Appliance = IndoorTxt.ToiletSingle, AverageWaterUsed = 9.0, Unit = UnitTxt.UnitFlush },
                new WaterUsageItem { Appliance = IndoorTxt.ToiletSingle, AverageWaterUsed = 120.0, Unit = UnitTxt.UnitDay },
                new WaterUsageItem { Appliance = IndoorTxt.ToiletDual, AverageWaterUsed = 6.0, Unit = UnitTxt.UnitFlush },
                new WaterUsageItem { Appliance = IndoorTxt.ToiletDual, AverageWaterUsed = 40.0, Unit = UnitTxt.UnitDay },
                new WaterUsageItem { Appliance = IndoorTxt.WashingMachineTwin, AverageWaterUsed = 40.0, Unit = UnitTxt.UnitWash },
                new WaterUsageItem { Appliance = IndoorTxt.WashingMachineFront, AverageWaterUsed = 80.0, Unit = UnitTxt.UnitWash },
                new WaterUsageItem { Appliance = IndoorTxt.WashingMachineTop, AverageWaterUsed = 170.0, Unit = UnitTxt.UnitWash },
                new WaterUsageItem { Appliance = IndoorTxt.Dishwasher, AverageWaterUsed = 50.0, Unit = UnitTxt.UnitLoad },
                new WaterUsageItem { Appliance = IndoorTxt.GeneralCleaning, AverageWaterUsed = 20.0, Unit = UnitTxt.UnitMin },
                new WaterUsageItem { Appliance = IndoorTxt.GeneralCleaning, AverageWaterUsed = 150.0, Unit = UnitTxt.UnitDay }
            };

            outdoorAppliances = new List<WaterUsageItem>
            {
                new WaterUsageItem { Appliance = OutdoorTxt.Sprinkle, AverageWaterUsed = 20.0, Unit = UnitTxt.UnitMin },
                new WaterUsageItem { Appliance = OutdoorTxt.Sprinkle, AverageWaterUsed = 1000.0, Unit = UnitTxt.UnitHr },
                new WaterUsageItem { Appliance = OutdoorTxt.Drip, AverageWaterUsed = 4.0, Unit = UnitTxt.UnitHr },
                new WaterUsageItem { Appliance = OutdoorTxt.Hosing, AverageWaterUsed = 20.0, Unit = UnitTxt.UnitMin },
                new WaterUsageItem { Appliance = OutdoorTxt.Hosing, AverageWaterUsed = 200.0, Unit = UnitTxt.UnitWash },
                new WaterUsageItem { Appliance = OutdoorTxt.WashCar, AverageWaterUsed = 20.0, Unit = UnitTxt.UnitMin },
                new WaterUsageItem { Appliance = OutdoorTxt.WashCar, AverageWaterUsed = 300.0, Unit = UnitTxt.UnitWash },
            };
        }

        public void Serialize(BinaryWriter writer)
        {
            const int _VERSION_ = 2;

            writer.Write(_VERSION_);

            // Each list is written as a marker string, an Int32 count, then Appliance,
            // AverageWaterUsed and Unit per item. Both deserializers read exactly this layout, and
            // leave a list untouched when its marker text differs.
            writer.Write("indoor");
            writer.Write(indoorAppliances.Count);
            foreach (var m in indoorAppliances)
            {
                // BinaryWriter rejects a null string, so every item needs non-null Appliance and
                // Unit text to be saved.
                writer.Write(m.Appliance);
                writer.Write(m.AverageWaterUsed);
                writer.Write(m.Unit);
            }

            writer.Write("outdoor");
            writer.Write(outdoorAppliances.Count);
            foreach (var m in outdoorAppliances)
            {
                writer.Write(m.Appliance);
                writer.Write(m.AverageWaterUsed);
                writer.Write(m.Unit);
            }
        }

        public void Deserialize(BinaryReader reader)
        {
            int _VER_ = reader.ReadInt32();

            if (_VER_ == 1) DeserializeVer1(reader);
            else if (_VER_ == 2) DeserializeVer2(reader);
            else
                throw new System.Exception("Invalid Version : DALSARIO.Parameters.PondCAD.ParaRWH.Deserialize");
        }

        private void DeserializeVer1(BinaryReader reader)
        {
            // Version-1 records have the same layout as version 2, but a few stored entries are
            // rewritten to current values as they load.
            if (reader.ReadString() == "indoor")
            {
                int count = reader.ReadInt32();
                // A new list replaces the current one, sized to the stored count; a count of zero
                // gives an empty list.
                indoorAppliances = new List<WaterUsageItem>(count);
                for (int i = 0; i < count; i++)
                {
                    WaterUsageItem item = new WaterUsageItem();
                    item.Appliance = reader.ReadString();
                    item.AverageWaterUsed = reader.ReadDouble();
                    item.Unit = reader.ReadString();
                    // A dual flush toilet stored at exactly 3.8 litres/flush is raised to 6, the
                    // current default. Any other amount is kept as saved.
                    if (item.Appliance == IndoorTxt.ToiletDual &&
                        item.AverageWaterUsed == 3.8 &&
                        item.Unit == UnitTxt.UnitFlush)
                    {
                        item.AverageWaterUsed = 6;
                    }
                    else if (item.Appliance == IndoorTxt.GeneralCleaning &&
                        item.Unit == "litres/24 hour day")
                    {
                        // The older per-day unit text for general cleaning becomes the current
                        // per-day constant; the amount is not changed.
                        item.Unit = UnitTxt.UnitDay;
                    }

                    indoorAppliances.Add(item);
                }
            }

            if (reader.ReadString() == "outdoor")
            {
                int count = reader.ReadInt32();
                outdoorAppliances = new List<WaterUsageItem>(count);
                for (int i = 0; i < count; i++)
                {
                    var item = new WaterUsageItem();
                    item.Appliance = reader.ReadString();
                    item.AverageWaterUsed = reader.ReadDouble();
                    item.Unit = reader.ReadString();
                    // Hosing entries with the per-10-minute unit become per-wash entries with the
                    // same amount; e.g. a stored 200 litres/10 minutes loads as 200 litres/wash.
                    if (item.Appliance == OutdoorTxt.Hosing &&
                        item.Unit == "litres/10 minutes")
                    {
                        item.Unit = UnitTxt.UnitWash;
                    }

                    outdoorAppliances.Add(item);
                }
            }
        }

        private void DeserializeVer2(BinaryReader reader)
        {
            // Same layout as version 1 but without the corrections, matching what Serialize
            // writes.
            if (reader.ReadString() == "indoor")
            {
                int count = reader.ReadInt32();
                indoorAppliances = new List<WaterUsageItem>(count);
                for (int i = 0; i < count; i++)
                {
                    var item = new WaterUsageItem();
                    item.Appliance = reader.ReadString();
                    item.AverageWaterUsed = reader.ReadDouble();
                    item.Unit = reader.ReadString();

                    indoorAppliances.Add(item);
                }
            }

            if (reader.ReadString() == "outdoor")
            {
                int count = reader.ReadInt32();
                outdoorAppliances = new List<WaterUsageItem>(count);
                for (int i = 0; i < count; i++)
                {
                    var item = new WaterUsageItem();
                    item.Appliance = reader.ReadString();
                    item.AverageWaterUsed = reader.ReadDouble();
                    item.Unit = reader.ReadString();

                    outdoorAppliances.Add(item);
                }
            }
        }

        public void CopyTo(ParaRWH target)
        {
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(ParaRWH source)
        {
            Copy.CopyObject(source, this);
        }
    }
}
