/*
 * Holds a curve as a list of (x, y) pairs of doubles that can be enumerated as those pairs and
 * written to or read from a binary stream. Serialize and Deserialize share one layout, so
 * Deserialize can restore a curve that Serialize wrote.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using DALSARIO.Utilities.Interface;

namespace DALSARIO.LoopWin.Data.Pipes
{
    public class HeadLossCurve : IMESSerialize, IEnumerable<KeyValuePair<double, double>>, IEnumerable
	{
        /// <summary>
        /// The list given to the constructor is kept by reference, and Deserialize clears and
        /// refills that same list.
        /// </summary>
        private readonly List<KeyValuePair<double, double>> _data;

        public HeadLossCurve()
            : this(new List<KeyValuePair<double, double>>())
        {
        }

        public HeadLossCurve(List<KeyValuePair<double, double>> data)
        {
            _data = data;
        }

        public IEnumerable<KeyValuePair<double, double>> Data => _data;

        /// <summary>
        /// Example: keys 1, 2, 2 give two distinct values out of three entries, so the curve is not
        /// valid.
        /// </summary>
        public bool IsValid
        {
            get
            {
                // There exists data and the x values are unique.
                if (_data.Any()) return _data.Select(d => d.Key).Distinct().Count() == _data.Count;
                // Data is empty, therefore the curve is not valid.
                else return false;
            }
        }

        public IEnumerator<KeyValuePair<double, double>> GetEnumerator() => Data.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public void Serialize(BinaryWriter writer)
        {
            // Writes a leading 1, which Deserialize reads and discards, then the count, then each
            // pair with its key before its value.
            writer.Write(1);
            writer.Write(_data.Count);
            foreach(var keyvalue in _data)
            {
                writer.Write(keyvalue.Key);
                writer.Write(keyvalue.Value);
            }
        }

        public void Deserialize(BinaryReader reader)
        {
            reader.ReadInt32();
            _data.Clear();
            var cnt = reader.ReadInt32();
            for(int i = 0; i < cnt; i++)
            {
                _data.Add(new KeyValuePair<double, double>(reader.ReadDouble(), reader.ReadDouble()));
            }
        }
    }
}
