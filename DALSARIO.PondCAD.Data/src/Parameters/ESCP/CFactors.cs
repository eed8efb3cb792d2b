/*
 * Keeps three editable lookup tables of named factors: undisturbed land, agricultural and urban
 * land, and construction-site measures. The constructor creates the collections and then fills
 * them through LoadDefault, so a new instance always starts with the built-in values.
 * Serialization writes the three lists in a fixed order and reads them back into the same
 * collection instances, which keeps any existing bindings to those collections attached.
 */
using DALSARIO.Library.Serialization;
using System;
using System.Collections.ObjectModel;

namespace DALSARIO.PondCAD.Data.Parameters.ESCP
{
    public class CFactors:IMESSerializable
    {
        #region Properties

        /// <summary>
        /// The three collections are get-only, so their instances never change after construction.
        /// Loading, resetting and deserializing all alter their contents in place.
        /// </summary>
        public ObservableCollection<CFactor> UndisturbedLand { get; }

        public ObservableCollection<CFactor> AgriUrbanLand { get; }

        public ObservableCollection<CFactor> BMPConstruction { get; }

        #endregion

        #region  Serialization

        public uint Version => 1;

        #endregion

        #region Constructors

        /// <summary>
        /// The collections must exist before LoadDefault runs, because LoadDefault calls Clear and
        /// Add on each one.
        /// </summary>
        public CFactors()
        {
            this.UndisturbedLand = new ObservableCollection<CFactor>();
            this.AgriUrbanLand =  new ObservableCollection<CFactor>();
            this.BMPConstruction = new ObservableCollection<CFactor>();
            LoadDefault();
        }
        #endregion

        #region Methods

        /// <summary>
        /// Rebuilds all three tables from fixed values: 12 undisturbed-land entries, 15
        /// agricultural and urban entries and 19 construction entries, with factors from 0.01 to 1.
        /// Each list is cleared before it is filled, so calling this again restores the defaults
        /// and does not add duplicates. Entry order is the order users see and the order that gets
        /// serialized.
        /// </summary>
        public  void LoadDefault()
        {
            // Clearing removes any user edits or deserialized entries. Observers of the collection
            // see a reset and then one add per entry.
            UndisturbedLand.Clear();
            UndisturbedLand.Add(new CFactor("Rangeland",0.23));
            UndisturbedLand.Add(new CFactor("Forest/Tree 25% cover",0.42));
            UndisturbedLand.Add(new CFactor("Forest/Tree 50% cover", 0.39));
            UndisturbedLand.Add(new CFactor("Forest/Tree 75% cover", 0.36));
            UndisturbedLand.Add(new CFactor("Forest/Tree 100% cover", 0.03));
            UndisturbedLand.Add(new CFactor("Bushes/Scrub 25% cover", 0.4));
            UndisturbedLand.Add(new CFactor("Bushes/Scrub 50% cover", 0.35));
            UndisturbedLand.Add(new CFactor("Bushes/Scrub 75% cover", 0.3));
            UndisturbedLand.Add(new CFactor("Bushes/Scrub 100% cover", 0.03));
            UndisturbedLand.Add(new CFactor("Grassland (100% coverage)", 0.03));
            UndisturbedLand.Add(new CFactor("Swamps/ mangrove", 0.01));
            UndisturbedLand.Add(new CFactor("Water body", 0.01));

            AgriUrbanLand.Clear();
            AgriUrbanLand.Add(new CFactor("Mining areas",1));
            AgriUrbanLand.Add(new CFactor("Agricultural crop",0.38));
            AgriUrbanLand.Add(new CFactor("Horticulture",0.25));
            AgriUrbanLand.Add(new CFactor("Cocoa",0.20));
            AgriUrbanLand.Add(new CFactor("Coconut",0.20));
            AgriUrbanLand.Add(new CFactor("Oil palm",0.20));
            AgriUrbanLand.Add(new CFactor("Rubber",0.20));
            AgriUrbanLand.Add(new CFactor("Paddy( with water)",0.01));
            AgriUrbanLand.Add(new CFactor("Residential low density (50% green area)",0.25));
            AgriUrbanLand.Add(new CFactor("Residential medium density (25% green area)",0.15));
            AgriUrbanLand.Add(new CFactor("Residential High density ( 5% green area)",0.05));
            AgriUrbanLand.Add(new CFactor("Commercial, Educational and Industrial, low density ( 50% green area)",0.25));
            AgriUrbanLand.Add(new CFactor("Commercial, Educational and Industrial, medium density ( 25% green area)",0.15));
            AgriUrbanLand.Add(new CFactor("Commercial, Educational and Industrial, high density ( 5% green area)",0.05));
            AgriUrbanLand.Add(new CFactor("Impervious( Parking lot, road, etc)",0.01));

            // Names that differ only in the cover percentage are separate entries, each with its
            // own factor. For example, the 50% mulch entry is 0.25 and the 100% mulch entry is
            // 0.02.
            BMPConstruction.Clear();
            BMPConstruction.Add(new CFactor("Bare soil/newly cleared land",1));
            BMPConstruction.Add(new CFactor("Cut and fill at construction site, fill Packed, smooth",1));
            BMPConstruction.Add(new CFactor("Cut and fill at construction site, fill freshly disked",0.95));
            BMPConstruction.Add(new CFactor("Cut and fill at construction site, fill rough(offset disk)",0.85));
            BMPConstruction.Add(new CFactor("Cut and fill at construction site, Cut below root zone",0.8));
            BMPConstruction.Add(new CFactor("Mulch, plant fibers, sotckpiled native materials/chipped 50% cover",0.25));
            BMPConstruction.Add(new CFactor("Mulch, plant fibers, sotckpiled native materials/chipped 75% cover",0.13));
            BMPConstruction.Add(new CFactor("Mulch, plant fibers, sotckpiled native materials/chipped 100% cover",0.02));
            BMPConstruction.Add(new CFactor("Grass-seeding and sod 40% cover",0.1));
            BMPConstruction.Add(new CFactor("Grass-seeding and sod 60% cover",0.05));
            BMPConstruction.Add(new CFactor("Grass-seeding and sod >=90% cover",0.02));
            BMPConstruction.Add(new CFactor("Turfing 40% cover",0.1));
            BMPConstruction.Add(new CFactor("Turfing 60% cover",0.05));
            BMPConstruction.Add(new CFactor("Turfing >=90% cover",0.02));
            BMPConstruction.Add(new CFactor("Compacted gravel layer",0.05));
            BMPConstruction.Add(new CFactor("Geo-cell",0.05));
            BMPConstruction.Add(new CFactor("Rolled Erosion Control Product: Erosion control blankets/turf reinforcement mats",0.02));
            BMPConstruction.Add(new CFactor("Rolled Erosion Control Product: Plastic sheeting", 0.02));
            BMPConstruction.Add(new CFactor("Rolled Erosion Control Product: Turf reinforcement mats",0.02));
        }

        #endregion

        #region  Serialization

        /// <summary>
        /// The three lists are written in this order: undisturbed, agricultural and urban, then
        /// construction. Deserialize must read them in the same sequence.
        /// </summary>
        public void Serialize(IMESSerializer writer)
        {
            writer.Write(UndisturbedLand);
            writer.Write(AgriUrbanLand);
            writer.Write(BMPConstruction);
        }

        /// <summary>
        /// When this runs after construction, the collections still hold the defaults loaded by the
        /// constructor. The stream data goes into those same instances in the order Serialize wrote
        /// them. The version is not checked.
        /// </summary>
        public void Deserialize(IMESDeserializer reader, uint version)
        {
            reader.ReadListIntoCollection(this.UndisturbedLand);
            reader.ReadListIntoCollection(this.AgriUrbanLand);
            reader.ReadListIntoCollection(this.BMPConstruction);
        }

        #endregion
    }
}
