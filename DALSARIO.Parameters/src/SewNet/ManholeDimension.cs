/*
 * Holds one ManholeDimensionParts table per nominal manhole diameter, keyed by that diameter, and
 * seeds three of them (1200, 1500 and 1800) with part values A to P when constructed. Add creates
 * an all-zero table for a new diameter and leaves existing ones alone. Serialize writes each key
 * followed by that table's own versioned block. Deserialize reads the same layout back and merges
 * the entries over whatever the dictionary already holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.Parameters.SewNet
{
    public class ManholeDimension : Utilities.Interface.IMESSerialize, Utilities.Interface.IMESCopy<ManholeDimension>
    {
        /// <summary>
        /// Public and mutable, so callers can insert or remove diameters without going through Add;
        /// Serialize writes whatever the dictionary contains at that moment.
        /// </summary>
        public Dictionary<int, ManholeDimensionParts> NominalDiameter;

        public ManholeDimension()
        {
            // The dictionary has to exist before LoadDefaults runs, because LoadDefaults writes
            // into it by key.
            NominalDiameter = new Dictionary<int, ManholeDimensionParts>();
            LoadDefaults();
        }

        /// <summary>
        /// Looks up by exact nominal diameter. A diameter with no entry, for example 1350 before
        /// Add(1350), throws KeyNotFoundException from the dictionary indexer.
        /// </summary>
        public ManholeDimensionParts this[int dimension]
        {
            get { return NominalDiameter[dimension]; }
        }

        /// <summary>
        /// Assigns by key rather than clearing first, so a second call resets 1200, 1500 and 1800
        /// to these values and leaves any other diameters in place.
        /// </summary>
        public void LoadDefaults()
        {
            NominalDiameter[1200] = new ManholeDimensionParts(1200);
            // Replaces the all-zero dictionary built by the ManholeDimensionParts constructor and
            // writes straight into Parts, so SetPart's Validate rules are not applied to these
            // values. They still pass the J rule for their size, for example 1220 - 1200 = 20,
            // which is below 100, and 1220 is below K = 1345.
            NominalDiameter[1200].Parts = new Dictionary<char, int>
                                              {
                                                  { 'A', 600 },
                                                  { 'B', 840 },
                                                  { 'C', 125 },
                                                  { 'D', 600 },
                                                  { 'E', 950 },
                                                  { 'F', 125 },
                                                  { 'G', 600 },
                                                  { 'H', 775 },
                                                  { 'I', 600 },
                                                  { 'J', 1220 },
                                                  { 'K', 1345 },
                                                  { 'L', 1650 },
                                                  { 'M', 300 },
                                                  { 'N', 600 },
                                                  { 'O', 1650 },
                                                  { 'P', 125 }
                                              };
            NominalDiameter[1500] = new ManholeDimensionParts(1500);
            NominalDiameter[1500].Parts = new Dictionary<char, int>
                                              {
                                                  { 'A', 600 },
                                                  { 'B', 840 },
                                                  { 'C', 125 },
                                                  { 'D', 600 },
                                                  { 'E', 1125 },
                                                  { 'F', 125 },
                                                  { 'G', 915 },
                                                  { 'H', 1016 },
                                                  { 'I', 900 },
                                                  { 'J', 1500 },
                                                  { 'K', 1710 },
                                                  { 'L', 2000 },
                                                  { 'M', 300 },
                                                  { 'N', 600 },
                                                  { 'O', 1850 },
                                                  { 'P', 150 }
                                              };
            NominalDiameter[1800] = new ManholeDimensionParts(1800);
            NominalDiameter[1800].Parts = new Dictionary<char, int>
                                              {
                                                  { 'A', 600 },
                                                  { 'B', 840 },
                                                  { 'C', 125 },
                                                  { 'D', 600 },
                                                  { 'E', 1125 },
                                                  { 'F', 125 },
                                                  { 'G', 915 },
                                                  { 'H', 1016 },
                                                  { 'I', 900 },
                                                  { 'J', 1800 },
                                                  { 'K', 2050 },
                                                  { 'L', 2400 },
                                                  { 'M', 300 },
                                                  { 'N', 600 },
                                                  { 'O', 2175 },
                                                  { 'P', 150 }
                                              };
        }

        /// <summary>
        /// Returns false and keeps the current table when the diameter is already present.
        /// Otherwise the new table carries the diameter and all sixteen parts A to P at 0, and its
        /// values have to be filled in through SetPart or Parts.
        /// </summary>
        public bool Add(int dimension)
        {
            if (!NominalDiameter.ContainsKey(dimension))
            {
                NominalDiameter[dimension] = new ManholeDimensionParts(dimension);
                return true;
            }
            return false;
        }
        #region Serialize / Deserilalize

        /// <summary>
        /// Layout: int version 1, int entry count, then for each entry the int key followed by the
        /// ManholeDimensionParts block (its version, diameter, part count and char/int pairs).
        /// DeserializeVersion1 reads these fields in exactly this order.
        /// </summary>
        public void Serialize(System.IO.BinaryWriter writer)
        {
            //// Version
            int version = 1;
            writer.Write(version);

            writer.Write(NominalDiameter.Count);
            foreach (KeyValuePair<int, ManholeDimensionParts> temp in NominalDiameter)
            {
                writer.Write(temp.Key);
                temp.Value.Serialize(writer);
            }
        }

        public void Deserialize(System.IO.BinaryReader reader)
        {
            // A version number other than 1 is consumed and nothing more is read, so the current
            // entries stay as they are.
            if (reader.ReadInt32() == 1)
            {
                DeserializeVersion1(reader);
            }
        }

        /// <summary>
        /// Entries are assigned by key into the existing dictionary. Matching keys are replaced,
        /// and defaults or added diameters that the stream does not mention are kept.
        /// </summary>
        public void DeserializeVersion1(System.IO.BinaryReader reader)
        {
            //// read PartDims
            int number = reader.ReadInt32();
            for (int i = 0; i < number; i++)
            {
                int key = reader.ReadInt32();
                // The key passed here is only a starting value, because part.Deserialize
                // overwrites NominalDiameter with the diameter stored inside the block.
                var part = new ManholeDimensionParts(key);
                part.Deserialize(reader);
                NominalDiameter[key] = part;
            }
        }

        #endregion //end of Serialize / Deserialize
        #region ICopy Members

        public void CopyTo(ManholeDimension target)
        {
            DALSARIO.Utilities.Interface.Copy.CopyObject(this, target);
        }

        public void CopyFrom(ManholeDimension source)
        {
            DALSARIO.Utilities.Interface.Copy.CopyObject(source, this);
        }

        #endregion
    }
}
