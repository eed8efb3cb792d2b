/*
 * Holds the catalogue of building types with their default water demands, plus a unit that
 * defaults to LiterPerDay. Serialization writes the unit and then the list, and Deserialize reads
 * them in that order. Because BuildingTypes has no setter, the list is read into the existing
 * collection.
 */
using System.Collections.ObjectModel;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.Parameters.LoopWin;


namespace DALSARIO.LoopWin.Data.WaterDemand
{
    public class WaterDemandParams : ObservableObject, IMESSerializable
    {
        /// <summary>
        /// Seven default entries are created with every new instance; their WaterDemand values
        /// carry the LiterPerDay unit set by the BuildingType constructor, for example 440 for
        /// Bungalow.
        /// </summary>
        public ObservableCollection<BuildingType> BuildingTypes { get; } = new ObservableCollection<BuildingType>
        {
            new BuildingType() {Type = "SSTH/DSTH", Description = "Single/Double Storey Terrace House", WaterDemand = 330},
            new BuildingType() {Type = "Bungalow", Description = "Single/Double Storey Bungalow", WaterDemand = 440},
            new BuildingType() {Type = "MSSH", Description = "Multi-storey Shop House - per storey", WaterDemand = 330},
            new BuildingType() {Type = "Office", Description = "Office - per 100 SqM", WaterDemand = 220},
            new BuildingType() {Type = "Hospital", Description = "Hospital - per 100 SqM", WaterDemand = 220},
            new BuildingType() {Type = "Mosque", Description = "Mosque/Surau - per head", WaterDemand = 11},
            new BuildingType() {Type = "School", Description = "Day school - per pupil", WaterDemand = 11},
        };
        public WaterDemandParams()
        {
            Unit = WaterDemandUnit.LiterPerDay;
        }

        public WaterDemandUnit Unit
        {
            get { return Get<WaterDemandUnit>(); }
            set { Set(value); }
        }

        uint IMESSerializable.Version
        {
            get { return 1; }
        }

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Unit);
            writer.Write(BuildingTypes);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            Unit = reader.ReadEnum<WaterDemandUnit>();
            reader.ReadListIntoCollection(BuildingTypes);
        }
    }
}
