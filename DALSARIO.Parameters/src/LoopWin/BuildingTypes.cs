/*
 * Converts daily water demands between units and keeps an ordered, serializable list of building
 * categories that share one collection-wide demand unit. ConvertTo scales through litres: each
 * unit has a litres-per-unit factor, and the demand is multiplied by the source factor divided by
 * the target factor. The collection starts with seven categories whose demands are in imperial
 * gallons per day. It saves each entry with that entry's own serializer and writes the collection
 * unit last.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.Parameters.LoopWin
{
    public static class WaterDemandUnitExt
    {
        /// <summary>
        /// Example: 330 imperial gallons per day in US gallons is 330 × 4.54609188 / 3.78541178,
        /// about 396.31. Converting a unit to itself multiplies by 1.
        /// </summary>
        public static double ConvertTo(this WaterDemandUnit from, WaterDemandUnit to, double demand)
        {
            var fromFactor = ConversionFactor(from);
            var toFactor = ConversionFactor(to);

            var factor = fromFactor / toFactor;

            return demand * factor;
        }

        /// <summary>
        /// Returns the litres in one unit. Any unlisted unit throws SystemException, so each new
        /// WaterDemandUnit member needs a case here.
        /// </summary>
        static double ConversionFactor(WaterDemandUnit unit)
        {
            switch (unit)
            {
                case WaterDemandUnit.ImperialGallonPerDay:
                    return 4.54609188;
                case WaterDemandUnit.USGallonPerDay:
                    return 3.78541178;
                case WaterDemandUnit.LiterPerDay:
                    return 1.0;
                default:
                    throw new SystemException("Unknown WaterDemandUnit in WaterDemand.VPDToLPS");
            }
        }
    }

    public class BuildingTypes : IMESSerialize, IMESCopy<BuildingTypes>
    {
        #region constructor(s)
        public BuildingTypes()
        {
            LoadDefaults();
        }
        #endregion

        #region public properties
        /// <summary>
        /// Passes straight through to BuildingList, so an index outside 0 to Count-1 throws as the
        /// list does.
        /// </summary>
        public BuildingType this[int i]
        {
            get
            {
                return BuildingList[i];
            }
            set
            {
                BuildingList[i] = value;
            }
        }

        public Int32 Count
        {
            get
            {
                return BuildingList.Count;
            }
        }

        /// <summary>
        /// Only LoadDefaults and deserialization replace the list; callers can still change its
        /// contents.
        /// </summary>
        public List<BuildingType> BuildingList { get; private set;}

        /// <summary>
        /// Unit for the collection as a whole. LoadDefaults and version 2 loading copy it into
        /// every entry's Unit; version 3 loading does not.
        /// </summary>
        public WaterDemandUnit WaterDemandUnit { get; set; }
        #endregion

        #region public methods

        public void LoadDefaults()
        {
            BuildingList = new List<BuildingType>();

            //Store default water demand values in Imperial gallons.
            BuildingList.Add(new BuildingType { Type = "SSTH/DSTH", Description = "Single/Double Storey Terrace House", WaterDemand = 330.0});
            BuildingList.Add(new BuildingType { Type = "Bungalow", Description = "Single/Double Storey Bungalow", WaterDemand = 440.0 });
            BuildingList.Add(new BuildingType { Type = "MSSH", Description = "Multi-storey Shop House - per storey", WaterDemand = 330.0 });
            BuildingList.Add(new BuildingType { Type = "Office", Description = "Office - per 100 SqM", WaterDemand = 220.0 });
            BuildingList.Add(new BuildingType { Type = "Hospital", Description = "Hospital - per 100 SqM", WaterDemand = 220.0 });
            BuildingList.Add(new BuildingType { Type = "Mosque", Description = "Mosque/Surau - per head", WaterDemand = 11.0 });
            BuildingList.Add(new BuildingType { Type = "School", Description = "Day school - per pupil", WaterDemand = 11.0 });
            // Set after the entries are created because each new BuildingType starts in litres per
            // day; the loop below overwrites that with this unit.
            WaterDemandUnit = WaterDemandUnit.ImperialGallonPerDay;
            BuildingList.ForEach(t =>
            {
                t.Unit = WaterDemandUnit;
            });
        }

        /// <summary>
        /// Each entry writes its own version header, so entries and the collection can change
        /// format independently.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            int version = 3;
            writer.Write(version);

            writer.Write(Count);

            for (int i = 0; i < Count; i++)
            {
                BuildingList[i].Serialize(writer);
            }
            writer.Write((int)WaterDemandUnit);
        }

        public void Deserialize(BinaryReader reader)
        {
            var version = reader.ReadInt32();

            switch (version)
            {
                case 1:
                    DeserializeVer1(reader);
                    break;
                case 2:
                    DeserializeVer2(reader);
                    break;
                case 3:
                    DeserializeVer3(reader);
                    break;
                default:
                    throw new Exception("Invalid Version : DALSARIO.Parameters.LoopWin.BuildingTypes.Deserialize");
            }
        }

        /// <summary>
        /// Builds a new list of count entries, each read by BuildingType.Deserialize according to
        /// its own version. For a version 1 stream, WaterDemandUnit keeps its prior value.
        /// </summary>
        void DeserializeVer1(BinaryReader reader)
        {
            

            var count = reader.ReadInt32();
            BuildingList = new List<BuildingType>();
            for (int i = 0; i < count; i++)
            {
                var t = new BuildingType();
                t.Deserialize(reader);
                BuildingList.Add(t);
            }
        }

        /// <summary>
        /// Pushes the collection unit into every entry, overwriting whatever unit each entry read.
        /// </summary>
        void DeserializeVer2(BinaryReader reader)
        {
            DeserializeVer1(reader);
            WaterDemandUnit = (WaterDemandUnit)reader.ReadInt32();
            foreach (var building in BuildingList)
            {
                building.Unit = WaterDemandUnit;
            }
        }

        /// <summary>
        /// Keeps each entry's own stored unit and only reads the collection unit.
        /// </summary>
        void DeserializeVer3(BinaryReader reader)
        {
            DeserializeVer1(reader);
            WaterDemandUnit = (WaterDemandUnit)reader.ReadInt32();
        }
        #endregion

        #region public methods
        public void CopyTo(BuildingTypes target)
        {
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(BuildingTypes source)
        {
            Copy.CopyObject(source, this);
        }
        #endregion
    }
}
