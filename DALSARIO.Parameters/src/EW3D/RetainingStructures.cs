/*
 * Keeps the list of retaining structure types, each owning a height band, and picks the type for a
 * given height. TupleExtensions.InRange is the band test shared by two methods. Add uses it to
 * reject a type whose end heights fall inside an existing band, and GetStructure uses it to return
 * the first band holding a height. The collection also holds custom colours and wall designs and
 * writes all three into one versioned binary record.
 */
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;

namespace DALSARIO.Parameters.EW3D
{
    public static class TupleExtensions
    {
        /// <summary>
        /// Rounds value to decimalPoint places but both bounds to 3 places, then tests lower &lt; v
        /// &lt; upper. An inclusive flag also accepts v equal to that bound after rounding, since a
        /// difference below double.Epsilon means zero. Example: with range (3, 9.001), the value
        /// 9.0004 rounds to 9.0 and the result is true. The value 9.0006 rounds to 9.001 and is
        /// false unless inclusiveUpper is set.
        /// </summary>
        public static bool InRange(this Tuple<double,double> range, double value, bool inclusiveLower = false, bool inclusiveUpper = false, int decimalPoint = 3)
        {
            bool result = true;

            double v = Math.Round(value, decimalPoint);
            double lower = Math.Round(range.Item1, 3);
            double upper = Math.Round(range.Item2, 3);

            result &= v > lower && v < upper;

            if (inclusiveLower && Math.Abs(v - lower) < double.Epsilon)
            {
                result = true;
            }
            if (inclusiveUpper && Math.Abs(v - upper) < double.Epsilon)
            {
                result = true;
            }
            return result;
        }
    }

    [TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
    public class RetainingStructures : IEnumerable<RetainingStructure>, IMESSerialize, IMESCopy<RetainingStructures>
    {
        #region Constructor
        /// <summary>
        /// LoadDefaults does not touch CustomColors, so the colours are created here once.
        /// </summary>
        public RetainingStructures()
        {
            LoadDefaults();
            
            this.CustomColors = new CustomColors();
        }

        public void LoadDefaults()
        {
            // The four default bands join end to end from 3 to 30.001, and each upper bound equals
            // the next band's lower bound.
            RetainingStructure[] defaultTypes =
            {
                new RetainingStructure("Gabion Wall", 3, 9.001, Color.Yellow, 
                    LineEnum.ConstLineWeight.LW_50, "Trapezoid", SolidEnum.HatchPattern.BRSTONE),
                new RetainingStructure("Reinforced Concrete Wall", 9.001, 12.001, Color.Green, 
                    LineEnum.ConstLineWeight.LW_50, "L-Shape", SolidEnum.HatchPattern.AR__dash__CONC),
                new RetainingStructure("Crib Wall", 12.001, 20.001, Color.Orange, 
                    LineEnum.ConstLineWeight.LW_50, "I-Shape", SolidEnum.HatchPattern.EARTH),
                new RetainingStructure("Reinforced Earth Wall", 20.001, 30.001, Color.Red, 
                    LineEnum.ConstLineWeight.LW_50, "Soil Nail", SolidEnum.HatchPattern.DOLMIT),
            };
            StructureTypes = new List<RetainingStructure>(defaultTypes);
            WallDesigns = new RetainingWalls();
        }
        #endregion

        #region Member methods

        /// <summary>
        /// Accepts the structure only when neither of its two heights lies strictly inside any
        /// existing band, and returns whether it was added. With the defaults, (5, 8) is rejected
        /// because 5 lies inside the Gabion band (3, 9.001). A band (30.001, 40) is accepted,
        /// because 30.001 equals an upper bound and the exclusive test does not count it as inside.
        /// </summary>
        public bool Add(RetainingStructure structure)
        {
            int indexH1 = -1;
            int indexH2 = -1;
            bool added = false;

            for (int i = 0; i < StructureTypes.Count; i++)
            {
                var st = StructureTypes[i];
                if (st.Height.InRange(structure.Height.Item1))
                {
                    indexH1 = i;
                }

                if (st.Height.InRange(structure.Height.Item2))
                {
                    indexH2 = i;
                }
            }

            if (indexH1 == -1 && indexH2 == -1)
            {
                StructureTypes.Add(structure);
                added = true;
            }
            return added;
        }

        public void Remove(RetainingStructure structure)
        {
            StructureTypes.Remove(structure);
        }

        /// <summary>
        /// The lower bound is exclusive, the upper bound inclusive, and the first match in list
        /// order wins. With the defaults, 9.001 and 9.0011 (which rounds to 9.001) both give the
        /// Gabion Wall, while 3 or anything above 30.001 gives null.
        /// </summary>
        public RetainingStructure GetStructure(double height)
        {
            double heightm = Math.Round(height, 3);
            foreach (var st in StructureTypes)
            {
                if (st.Height.InRange(heightm,false,true))
                {
                    return st;
                }
            }
            return null;
        }

        #endregion

        #region Property

        /// <summary>
        /// Returns the first structure whose Name matches exactly, or null when none does.
        /// </summary>
        public RetainingStructure this[string name]
        {
            get
            {
                return StructureTypes.FirstOrDefault(p => p.Name == name);
            }
        }

        public CustomColors CustomColors { get; set; }
        #endregion

        #region IEnumerable Members

        public IEnumerator<RetainingStructure> GetEnumerator()
        {
            for (int i = 0; i < this.StructureTypes.Count; ++i)
            {
                yield return this.StructureTypes[i];
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            for (int i = 0; i < this.StructureTypes.Count; ++i)
            {
                yield return this.StructureTypes[i];
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// The setter is private, so the list is replaced as a whole only by LoadDefaults and
        /// deserialization. Add and Remove change its contents in place.
        /// </summary>
        public List<RetainingStructure> StructureTypes
        {
            get;
            private set;
        }

        public RetainingWalls WallDesigns
        {
            get;
            private set;
        }
        #endregion

        #region Serialize

        private const int SERIALIZE_VERSION = 3;

        /// <summary>
        /// Layout: version, structure count, each structure's own versioned record, then
        /// CustomColors and WallDesigns. The DeserializeVersionN chain reads them back in this
        /// order.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            int version = SERIALIZE_VERSION;
            writer.Write(version);
            // StructureTypes
            writer.Write(StructureTypes.Count);
            for (int i = 0; i < StructureTypes.Count; i++)
            {
                StructureTypes[i].Serialize(writer);
            }

            this.CustomColors.Serialize(writer);
            this.WallDesigns.Serialize(writer);
        }

        public void Deserialize(BinaryReader reader)
        {
            var version = reader.ReadInt32();
            switch (version)
            {
                case 1:
                    DeserializeVersion1(reader);
                    break;
                case 2:
                    DeserializeVersion2(reader);
                    break;
                case 3:
                    DeserializeVersion3(reader);
                    break;
                default:
                    throw new SerializeVersionNotFound("Invalid version number");
            }
        }

        /// <summary>
        /// Builds a new list and swaps it in. CustomColors and WallDesigns keep whatever they held,
        /// which for a new instance are the constructor defaults.
        /// </summary>
        private void DeserializeVersion1(BinaryReader reader)
        {
            int count = reader.ReadInt32();
            var structTypes = new List<RetainingStructure>();
            for (int i = 0; i < count; ++i)
            {
                var st = RetainingStructure.FromStream(reader);

                structTypes.Add(st);
            }
            this.StructureTypes = structTypes;
        }

        /// <summary>
        /// Version 2 adds the custom colours after the structures; version 3 then adds WallDesigns
        /// after them.
        /// </summary>
        private void DeserializeVersion2(BinaryReader reader)
        {
            DeserializeVersion1(reader);
            this.CustomColors.Deserialize(reader);
        }

        private void DeserializeVersion3(BinaryReader reader)
        {
            DeserializeVersion2(reader);
            this.WallDesigns.Deserialize(reader);
        }

        #endregion

        #region IMESCopy Members

        public void CopyTo(RetainingStructures target)
        {
            DALSARIO.Utilities.Interface.Copy.CopyObject(this, target);
        }

        public void CopyFrom(RetainingStructures source)
        {
            DALSARIO.Utilities.Interface.Copy.CopyObject(source, this);
        }
        #endregion
    }
}
