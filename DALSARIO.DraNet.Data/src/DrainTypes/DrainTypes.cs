/*
 * Holds the catalogue of drain types, mapping each shape ID to an observable list of DrainType
 * entries, together with half-round and block iteration settings and a default shape. Construction
 * calls SetToDefault, which creates entries for every ID and fills them from DrainTypesDefault.
 * Serialization always writes version 6. Deserialization accepts versions 1 to 6: older layouts
 * are read into the default entries already in place, and afterwards an SUDrain list is added if
 * missing and uniform Manning coefficients are reapplied.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DALSARIO.DraNet.Data.DrainDimensions;
using DALSARIO.DraNet.Data.Materials;
using DALSARIO.DraNet.Data.Parameters;
using DALSARIO.Library.Serialization;
using DALSARIO.Library.Mvvm.DataStructures;

namespace DALSARIO.DraNet.Data.DrainTypes
{
    public class DrainTypes: Library.Serialization.IMESSerializable
    {
        /// <summary>
        /// Members number 0 to 9 in declaration order. The SortedDictionary orders its keys by
        /// these numbers, and DefaultDrainType is stored as an int. Reordering or inserting members
        /// therefore changes how saved data maps back, including the positional lists of versions 1
        /// and 2.
        /// </summary>
        public enum ID
        {
            HalfRound = 0,
            Box,
            VShape,
            Block,
            PipeCulvert,
            BoxCulvert,
            Trapezoid,
            UDrainStandard,
            UDrainDWF,
            SUDrain
        }

        /// <summary>
        /// Keys are ordered by the numeric ID value, which sets the order for writing and for
        /// flattening.
        /// </summary>
        public SortedDictionary<ID, ObservableCollectionEx<DrainType>> Dictionary { get; private set; }

        /// <summary>
        /// Chains to the public constructor with a new DrainCategoryTypes, so even this path ends
        /// with fully defaulted lists.
        /// </summary>
        private DrainTypes(): this(new DrainCategoryTypes())
        {
        }

        public DrainTypes(DrainCategoryTypes categoryTypes)
        {
            SetToDefault(categoryTypes);
        }

        public void SetToDefault(DrainCategoryTypes categoryTypes)
        {
            CategoryTypes = categoryTypes;
            // Each ID gets a list. PipeCulvert takes two entries, for the first two categories, so
            // Categories needs at least two items. The other IDs use only the first category.
            Dictionary = new SortedDictionary<ID, ObservableCollectionEx<DrainType>>
            {
                {ID.HalfRound, new ObservableCollectionEx<DrainType>(){new DrainType(ID.HalfRound, CategoryTypes.Categories.First()) }},
                {ID.Box, new ObservableCollectionEx<DrainType>(){new DrainType(ID.Box, CategoryTypes.Categories.First()) }},
                {ID.UDrainStandard, new ObservableCollectionEx<DrainType>(){new DrainType(ID.UDrainStandard, CategoryTypes.Categories.First()) }},
                {ID.UDrainDWF, new ObservableCollectionEx<DrainType>(){new DrainType(ID.UDrainDWF, CategoryTypes.Categories.First()) }},
                {ID.VShape, new ObservableCollectionEx<DrainType>(){new DrainType(ID.VShape, CategoryTypes.Categories.First()) }},
                {ID.Block, new ObservableCollectionEx<DrainType>(){new DrainType(ID.Block, CategoryTypes.Categories.First()) }},
                {ID.PipeCulvert, new ObservableCollectionEx<DrainType>(){new DrainType(ID.PipeCulvert, CategoryTypes.Categories[0]), new DrainType(ID.PipeCulvert, CategoryTypes.Categories[1])} },
                {ID.BoxCulvert, new ObservableCollectionEx<DrainType>(){new DrainType(ID.BoxCulvert, CategoryTypes.Categories.First())} },
                {ID.Trapezoid, new ObservableCollectionEx<DrainType>(){new DrainType(ID.Trapezoid, CategoryTypes.Categories.First())} },
                {ID.SUDrain, DefaultSUDrainList()},
            };
            // This must follow the dictionary build, because LoadDefaults indexes Dictionary for
            // every ID value and throws on a missing key.
            LoadDefaults();
            // The iteration settings and the default shape are reset too. The lists are new
            // objects, so collections obtained before this call no longer belong to this instance.
            HalfRoundIteration = new HalfRoundIteration();
            BlockIteration = new BlockIteration();
            DefaultDrainType = ID.HalfRound;
        }

        ObservableCollectionEx<DrainType> DefaultSUDrainList()
        {
            return new ObservableCollectionEx<DrainType>
                {new DrainType(ID.SUDrain, CategoryTypes.Categories.First())};
        }

        public DrainCategoryTypes CategoryTypes { get; set; }

        public HalfRoundIteration HalfRoundIteration { get; private set; }
        public BlockIteration BlockIteration { get; private set; }

        public ID DefaultDrainType { get; set; }

        public List<ID> AllDrainIDs => Dictionary.Keys.ToList();

        /// <summary>
        /// Flattens all lists in key order, building a new list on every call.
        /// </summary>
        public List<DrainType> AllDrainTypes => Dictionary.Values.SelectMany((val) => val).ToList();

        /// <summary>
        /// Throws for an absent ID, whereas FindDrainType returns null.
        /// </summary>
        public ObservableCollectionEx<DrainType> this[ID key] => Dictionary[key];

        /// <summary>
        /// Returns the first entry in the ID's list that IsEqual matches on ID and family name.
        /// Returns null when the ID is absent or when nothing matches.
        /// </summary>
        public DrainType FindDrainType(ID key, string partFamilyName)
        {
            if(!Dictionary.ContainsKey(key))
                return null;
            foreach(var dt in Dictionary[key])
                if(dt.IsEqual(key, partFamilyName))
                    return dt;
            return null;
        }

        #region Serialization
        uint Library.Serialization.IMESSerializable.Version => 6;

        void Library.Serialization.IMESSerializable.Serialize(Library.Serialization.IMESSerializer writer)
        {
            SerializeVer6(writer);
        }

        /// <summary>
        /// Layout: half-round iteration, block iteration, default ID as an int, key count, then
        /// each key followed by its list. DeserializeVer6 reads the same order, so the two must
        /// change together.
        /// </summary>
        void SerializeVer6(Library.Serialization.IMESSerializer writer)
        {
            writer.Write(HalfRoundIteration);
            writer.Write(BlockIteration);
            writer.Write((int)DefaultDrainType);
            writer.Write(Dictionary.Count);
            foreach (var pair in Dictionary)
            {
                writer.Write(pair.Key);
                writer.Write(pair.Value);
            }
        }

        void Library.Serialization.IMESSerializable.Deserialize(
            Library.Serialization.IMESDeserializer reader, uint version)
        {
            switch (version)
            {
                case 1:
                case 2:
                case 3:
                case 4:
                    DeserializeVerLessEqualFour(reader, version);
                    break;
                case 5:
                    DeserializeVer5(reader);
                    break;
                case 6:
                    DeserializeVer6(reader);
                    break;
                default:
                    throw new NotImplementedException($"version {version} not found");
            }
            // These run after every version. SUDrainAdding comes first, so that a newly added
            // SUDrain list also gets the Manning pass.
            SUDrainAdding();
            ManningCorrections();
        }

        /// <summary>
        /// Versions 1 to 5 only overwrite existing entries, so the SUDrain list from SetToDefault
        /// is still present. The key can be missing only after a version-6 read whose data lacked
        /// it, and then a defaulted list is added.
        /// </summary>
        void SUDrainAdding()
        {
            if(Dictionary.ContainsKey(ID.SUDrain))
                return;
            Dictionary[ID.SUDrain] = DefaultSUDrainList();
            DrainTypesDefault.LoadDefault(ID.SUDrain, Dictionary[ID.SUDrain]);
        }

        void DeserializeVer6(Library.Serialization.IMESDeserializer reader)
        {
            reader.ReadObject(HalfRoundIteration);
            reader.ReadObject(BlockIteration);
            DefaultDrainType = (ID) reader.ReadInt32();
            // Only IDs present in the data are rebuilt. Any other ID stays absent, apart from
            // SUDrain, which is restored afterwards.
            Dictionary.Clear();
            var listCount = reader.ReadInt32();
            for (var i = 0; i < listCount; i++)
            {
                var key = reader.ReadEnum<ID>();
                var list = new ObservableCollectionEx<DrainType>();
                reader.ReadListIntoCollection(list);
                foreach (var item in list)
                {
                    // Each entry takes the key it was stored under, so entries always agree with
                    // their list.
                    item.ID = key;
                }
                Dictionary.Add(key, list);
            }
        }

        /// <summary>
        /// Reads into the first existing entry of each list, in a fixed order. Extra entries, such
        /// as the second PipeCulvert and the SUDrain entry, keep their defaults. First() throws if
        /// a list is empty.
        /// </summary>
        void DeserializeVer5(Library.Serialization.IMESDeserializer reader)
        {
            reader.ReadObject(Dictionary[ID.HalfRound].First());
            reader.ReadObject(Dictionary[ID.Block].First());
            reader.ReadObject(Dictionary[ID.Box].First());
            reader.ReadObject(Dictionary[ID.BoxCulvert].First());
            reader.ReadObject(Dictionary[ID.PipeCulvert].First());
            reader.ReadObject(Dictionary[ID.Trapezoid].First());
            reader.ReadObject(Dictionary[ID.VShape].First());
            reader.ReadObject(HalfRoundIteration);
            reader.ReadObject(BlockIteration);
            DefaultDrainType = (ID)reader.ReadInt32();
            reader.ReadObject(Dictionary[ID.UDrainStandard].First());
            reader.ReadObject(Dictionary[ID.UDrainDWF].First());
        }

        /// <summary>
        /// Every entry whose coefficients are ManningCoeffUniform is passed to
        /// DrainTypesDefault.SetManningCoefficients. Entries with other coefficient kinds are left
        /// as they are.
        /// </summary>
        void ManningCorrections()
        {
            foreach (var id in Dictionary.Keys)
            {
                foreach (var dType in Dictionary[id])
                {
                    if (dType.ManningCoefficients is ManningCoeffUniform)
                        DrainTypesDefault.SetManningCoefficients(dType, 
                            (ManningCoeffUniform)dType.ManningCoefficients);
                }
            }
        }

        void DeserializeVerLessEqualFour(
            DALSARIO.Library.Serialization.IMESDeserializer reader, uint version)
        {
            // Versions 1 and 2 store a flat list matched to the dictionary's sorted key order;
            // keys beyond the end of the list keep their defaults.
            if (version < 3)
            {
                var list = reader.ReadList<DrainType>();
                int i = 0;
                foreach (var id in Dictionary.Keys)
                {
                    if (i >= list.Count)
                        break;
                    Dictionary[id].First().CopyFrom(list[i++]);
                }
            }
            else
            {
                // Versions 3 and 4 fill the first entry of seven shapes in a fixed order. The
                // UDrain and SUDrain entries keep their defaults.
                reader.ReadObject(Dictionary[ID.HalfRound].First());
                reader.ReadObject(Dictionary[ID.Block].First());
                reader.ReadObject(Dictionary[ID.Box].First());
                reader.ReadObject(Dictionary[ID.BoxCulvert].First());
                reader.ReadObject(Dictionary[ID.PipeCulvert].First());
                reader.ReadObject(Dictionary[ID.Trapezoid].First());
                reader.ReadObject(Dictionary[ID.VShape].First());
            }
            // Version 1 ends after the types. Versions 2 and 3 add the iteration settings, and
            // only version 4 adds the default ID.
            if (version == 1)
                return;
            reader.ReadObject(HalfRoundIteration);
            reader.ReadObject(BlockIteration);
            if (version <= 3)
                return;
            DefaultDrainType = (ID)reader.ReadInt32();
        }
        #endregion

        #region Loading
        public void LoadDefaults()
        {
            // Enum.GetValues covers every ID, so Dictionary must hold a list for each one before
            // this runs.
            foreach (ID key in Enum.GetValues(typeof(ID)).Cast<ID>())
            {
                DrainTypesDefault.LoadDefault(key, Dictionary[key]);
            }
        }
        #endregion
    
    }
}
