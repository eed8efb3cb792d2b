/*
 * Maps integer keys to maximum relative gradient values, starting from a built-in table. A lookup
 * for any key returns an exact match, the nearest end value for keys outside the table, or a
 * straight-line interpolation between the two nearest keys.
 */
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;

namespace DALSARIO.Road.Data.Parameters.Design
{
    public class MaxRelativeGradients : ObservableObject, IMESSerializable
    {
        public MaxRelativeGradients()
        {
            LoadDefaults();
        }

        public Dictionary<int, double> Data
        {
            get => Get<Dictionary<int, double>>();
            set => Set(value);
        }

        /// <summary>
        /// Example: key 45 lies between 40 (.7) and 50 (.65), giving (.65 - .7) / 10 * 5 + .7 =
        /// .675. Key 10 clamps to key 20 and key 200 to key 130. An empty table makes Min throw.
        /// </summary>
        public double GetValue(int key)
        {
            if (Data.ContainsKey(key)) return Data[key];
            if (key < Data.Keys.Min()) return Data[Data.Keys.Min()];
            if (key > Data.Keys.Max()) return Data[Data.Keys.Max()];

            var largerVal = GetSmallestBiggerValue(key);
            var smallerVal = GetBiggestSmallerValue(key);

            // The numerator is a double, so the division is floating-point even though the key
            // differences are ints.
            return (largerVal.Value - smallerVal.Value) / (largerVal.Key - smallerVal.Key) * (key - smallerVal.Key) + smallerVal.Value;
        }

        private KeyValuePair<int, double> GetSmallestBiggerValue(int key)
        {
            return Data.Where(dt => dt.Key > key).OrderBy(keyVal => keyVal.Key).First();
        }

        private KeyValuePair<int, double> GetBiggestSmallerValue(int key)
        {
            return Data.Where(dt => dt.Key < key).OrderByDescending(keyVal => keyVal.Key).First();
        }

        public double this[int key]
        {
            get => Data[key];
            // Writes into the current dictionary in place instead of assigning Data.
            set => Data[key] = value;
        }

        public bool ContainsKey(int key)
        {
            return Data.ContainsKey(key);
        }

        public void LoadDefaults()
        {
            Data = new Dictionary<int, double>
            {
                { 20,  .8 }, { 30,  .75 }, { 40,  .7 }, { 50,  .65 }, { 60,  .6 }, { 70,  .55 },
                { 80,  .5 }, { 90,  .48 }, { 100, .45 }, { 110, .42 }, { 120, .38 }, { 130, .35 }
            };
        }

        /// <summary>
        /// Returns true only when both tables have the same keys and every value is exactly equal.
        /// </summary>
        public bool IsSameAs(MaxRelativeGradients other)
        {
            if (Data.Count != other.Data.Count)
            {
                return false;
            }
            foreach (var key in Data.Keys)
            {
                if (!other.ContainsKey(key))
                {
                    return false;
                }

                if (other[key] != this[key])
                {
                    return false;
                }
            }

            return true;
        }

        uint IMESSerializable.Version => 1;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Data);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            // Copies the read entries into a new dictionary that replaces the defaults set by the
            // constructor.
            Data = new Dictionary<int, double>(reader.ReadDictionary<int, double>());
        }
    }
}
