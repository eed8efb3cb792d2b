/*
 * For every standard storm duration, keeps a pair of arrays splitting the total catchment area
 * into pervious and impervious parts per time interval. It also keeps a flag marking whether the
 * user has edited that duration. Three dictionaries keyed by duration hold this state, and Tc
 * picks the duration that the single-array accessors, setters and Count work on. Non-edited arrays
 * are filled evenly, all on the impervious side or all on the pervious side depending on
 * PerviousAllZero. Edits through the setters flag the duration as custom, so recalculations leave
 * it alone; Update and ResetAll rebuild every duration and drop all edits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.PondCAD.Engine.DetPond_MSMA2
{
    public class SubcatchmentAreaProvider : IMESSerialize, IMESCopy<SubcatchmentAreaProvider>
    {
        #region Fields / Properties

        private StdDuration _stdDurationGet;

        //Sum of Catchment Area must equal to TotalArea 
        private double totalArea = 10;
        public double TotalArea
        {
            get { return totalArea; }
            set
            {
                // Equal values skip the refill. Only the current duration is refilled, and only if
                // it is not custom. A custom split may therefore no longer sum to the new total,
                // and Validate reports false until it is edited or reset.
                if (totalArea == value) return;
                totalArea = value;
                RecalcSubcatchmentAreas();
            }
        }
        private IDictionary<double, bool> _custom = new Dictionary<double, bool>();
        private IDictionary<double, double[]> _pervious = new Dictionary<double, double[]>();
        private IDictionary<double, double[]> _impervious = new Dictionary<double, double[]>();
        /// <summary>
        /// These accessors index by the current Tc. Tc must be one of the duration keys, or every
        /// access throws KeyNotFoundException.
        /// </summary>
        private double[] pervious { get { return _pervious[Tc]; } }
        private double[] impervious { get { return _impervious[Tc]; } }
        private bool custom { get { return _custom[Tc]; } set { _custom[Tc] = value; } }
        public double Tc { get; private set; }
        /// <summary>
        /// When Auto-Estimated, whether the area will be computed as pervious-zero or impervious-zero...
        /// </summary>
        public bool PerviousAllZero { get; set; } = true;

        #endregion

        #region Constructor

        public SubcatchmentAreaProvider(StdDuration stdDuration, bool setPerviousAllZero)
        {
            // PerviousAllZero must be set before initSubcatchmentAreas, which reads it to decide
            // which side receives the area.
            PerviousAllZero = setPerviousAllZero;
            _stdDurationGet = stdDuration;
            initSubcatchmentAreas();
            // Tc defaults to the first standard duration, whose key initSubcatchmentAreas has just
            // created.
            Tc = stdDuration.StdDurationValues[0];

        }

        private void initSubcatchmentAreas()
        {
            _custom.Clear(); _pervious.Clear(); _impervious.Clear();
            foreach (var stdDur in _stdDurationGet.StdDurationValues)
            {
                int numOfTC;
                double intTime;
                // Each duration's array length is the interval count from the region's hint table,
                // for example 3 for 15 minutes.
                _stdDurationGet.list2.SuggestTimeInterval(stdDur, out numOfTC, out intTime);
                _custom.Add(stdDur, false);
                _pervious.Add(stdDur, new double[numOfTC]);
                _impervious.Add(stdDur, new double[numOfTC]);
            }
            foreach (var key in _custom.Keys)
            {
                if (!_custom[key])
                {
                    var len = _pervious[key].Length;
                    // The whole area is split evenly over the intervals: a total of 10 over 3
                    // intervals gives 3.333 each.
                    var segArea = totalArea / len;
                    if (PerviousAllZero)
                    {
                        for (int i = 0; i < len; i++)
                        {
                            _pervious[key][i] = 0.0;
                            _impervious[key][i] = segArea;
                        }
                    }
                    else
                    {
                        for (int i = 0; i < len; i++)
                        {
                            _pervious[key][i] = segArea;
                            _impervious[key][i] = 0.0;
                        }
                    }
                }
            }
        }
        #endregion

        //action

        public bool Validate()
        {
            // Checks only the current duration, with a 0.001 tolerance on the summed pervious and
            // impervious areas.
            return Math.Abs(SumOfCatchmentArea - totalArea) < 0.001;
        }

        public bool ValidateAll()
        {
            // Sums both sides per duration. Every impervious key must also be a pervious key, or
            // the += lookup throws.
            var ret = new Dictionary<double, double>();
            foreach (var kvp in _pervious)
                ret.Add(kvp.Key, kvp.Value.Sum());
            foreach (var kvp in _impervious)
                ret[kvp.Key] += kvp.Value.Sum();
            return ret.All(x => Math.Abs(x.Value - totalArea) < 0.001);
        }

        //New function to update pervious and impervious based on 100 area
        public void Update(StdDuration stdDuration, double tc)
        {
            // tc must be a standard duration of the new table, since RecalcSubcatchmentAreas
            // indexes the rebuilt dictionaries by it.
            Tc = tc;
            _stdDurationGet = stdDuration;
            //Calling Update might not need to reset
            initSubcatchmentAreas();
            RecalcSubcatchmentAreas();
        }

        public void RecalcSubcatchmentAreas()
        {
            if (!custom)
            {
                // Count and the array accessors all refer to the current duration only.
                var segArea = totalArea / Count;
                if (PerviousAllZero)
                {
                    for (int i = 0; i < Count; i++)
                    {
                        pervious[i] = 0;
                        impervious[i] = segArea;
                    }
                }
                else
                {
                    for (int i = 0; i < Count; i++)
                    {
                        pervious[i] = segArea;
                        impervious[i] = 0;
                    }
                }
            }
        }

        public IEnumerable<double> GetPervious()
        {
            for (int i = 0; i < Count; i++)
                yield return pervious[i];
        }

        public IEnumerable<double> GetImpervious()
        {
            for (int i = 0; i < Count; i++)
                yield return impervious[i];
        }

        public void SetPerviousValue(int index, double perviousValue)
        {
            // Out-of-range indices are ignored. Writing the same value leaves the custom flag as
            // it is, while a different value marks the current duration custom so later
            // recalculations keep it.
            if (index < 0 || index >= Count) return;
            if (pervious[index] != perviousValue)
            {
                pervious[index] = perviousValue;
                this.custom = true;
            }
        }

        public void SetImperviousValue(int index, double imperviousValue)
        {
            if (index < 0 || index >= Count) return;
            if (impervious[index] != imperviousValue)
            {
                impervious[index] = imperviousValue;
                this.custom = true;
            }
        }

        /// <summary>
        /// Lengths are checked only when an array is non-null; a null array leaves its side as it
        /// is. This does not set the custom flag.
        /// </summary>
        public void SetValues(double[] perviousValues, double[] imperviousValues)
        {
            // Both lengths are checked before either copy, so one mismatch leaves both sides
            // untouched.
            if ((perviousValues != null && perviousValues.Length != Count) ||
                (imperviousValues != null && imperviousValues.Length != Count))
                return;
            if (perviousValues != null)
                Array.Copy(perviousValues, 0, pervious, 0, Count);
            if (imperviousValues != null)
                Array.Copy(imperviousValues, 0, impervious, 0, Count);
        }

        public void Reset()
        {
            // Affects only the current duration: it clears that duration's flag and refills it
            // evenly.
            if (this.custom)
            {
                this.custom = false;
                RecalcSubcatchmentAreas();
            }
        }

        public void ResetAll()
        {
            // Rebuilds every duration from the stored duration table and drops all custom edits;
            // Tc is kept.
            this.initSubcatchmentAreas();
        }

        #region Properties

        public bool UserDefined
        {
            get { return this.custom; }
            set { this.custom = value; }
        }

        public int Count
        {
            // Returns the interval count of the current duration; the impervious array has the
            // same length after initialisation.
            get { return pervious.Length; }
        }

        public double SumOfCatchmentArea
        {
            get
            {
                double retVal = 0;
                for (int i = 0; i < Count; i++)
                    retVal += pervious[i] + impervious[i];
                return retVal;
            }
        }

        #endregion


        #region Serialization Helper Auxilary

        /// <summary>
        /// These return the live dictionaries, not copies, so changes made through them alter this
        /// provider.
        /// </summary>
        public IDictionary<double, double[]> GetPerviousAll() { return _pervious; }
        public IDictionary<double, double[]> GetImperviousAll() { return _impervious; }
        public IDictionary<double, bool> GetCustomAll() { return _custom; }


        public static SubcatchmentAreaProvider Create(StdDuration stdDur,
                    double tc,
                    double totalArea,
                   IDictionary<double, double[]> pv, IDictionary<double, double[]> impv, IDictionary<double, bool> custom)
        {
            // Object-initializer assignments run in written order. TotalArea comes first and
            // triggers a recalculation on the fresh default arrays. Tc and the supplied
            // dictionaries then replace the defaults. The dictionaries are held by reference and
            // are not recalculated.
            var subcatArea = new SubcatchmentAreaProvider(stdDur, false)
            {
                TotalArea = totalArea,
                Tc = tc,
                _custom = custom,
                _pervious = pv,
                _impervious = impv
            };
            return subcatArea;
        }
        #endregion

        #region IMESCopy<SubcatchmentAreaProvider> Members
        const int VERSION = 2;
        public void Serialize(System.IO.BinaryWriter writer)
        {
            // Version 2 layout: Tc, TotalArea, then the pervious, impervious and custom
            // dictionaries. DeserializeVer2 reads them back in the same order.
            writer.Write(VERSION);
            writer.Write(Tc);
            writer.Write(TotalArea);
            PondSerializerHelper.Serialize(writer, _pervious);
            PondSerializerHelper.Serialize(writer, _impervious);
            PondSerializerHelper.Serialize(writer, _custom);
        }

        private void DeserializeVer2(System.IO.BinaryReader reader)
        {
            this.Tc = reader.ReadDouble();
            // TotalArea is assigned before the dictionaries are loaded. Its setter therefore runs
            // against the arrays held before loading, indexed by the loaded Tc, and the loaded
            // dictionaries then replace them.
            this.TotalArea = reader.ReadDouble();
            this._pervious = PondSerializerHelper.DeserializeDict(reader);
            this._impervious = PondSerializerHelper.DeserializeDict(reader);
            this._custom = PondSerializerHelper.DeserializeDictBool(reader);
        }

        public void Deserialize(System.IO.BinaryReader reader)
        {
            int version = reader.ReadInt32();
            switch (version)
            {
                case 1:
                    // Version 1 data carries only the PerviousAllZero flag, so areas and Tc stay
                    // as they were. Other versions read nothing after the version number.
                    this.PerviousAllZero = reader.ReadBoolean();
                    break;
                case 2:
                    DeserializeVer2(reader);
                    break;
            }
        }

        public void CopyTo(SubcatchmentAreaProvider target)
        {
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(SubcatchmentAreaProvider source)
        {
            Copy.CopyObject(source, this);
        }

        #endregion
    }
}
