/*
 * Keeps, for each standard rainfall duration, a pair of arrays with the pervious and impervious
 * area of each sub-catchment slot, plus a flag marking sets the user has edited. The Tc property
 * selects which duration's set the private accessors work on, and through them Count, the getters,
 * the setters, Validate and the recalculation. Tc must therefore always be one of the dictionary
 * keys. Unedited sets are filled by spreading the total area evenly over the slots, all as
 * impervious or all as pervious depending on the constructor flag. Editing a slot marks its set
 * custom, so later recalculation skips it.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using DALSARIO.Utilities.Interface;
using System.IO;

namespace DALSARIO.PondCAD.Engine.DetPond
{
    /// <summary>
    /// 提供子集水區的面積
    /// </summary>
    public class SubcatchmentAreaProvider : IMESSerialize, IMESCopy<SubcatchmentAreaProvider>
    {
        /// <summary>
        /// Each of these three accessors indexes its dictionary by Tc, so a Tc that is not a key
        /// makes the dictionary throw KeyNotFoundException.
        /// </summary>
        bool custom
        {
            get
            { return this._custom[Tc]; }
            set
            { this._custom[Tc] = value; }
        }

        double[] pervious
        {
            get
            { return _pervious[Tc]; }
        }

        double[] impervious
        {
            get
            { return _impervious[Tc]; }
        }

        /// <summary>
        /// 預設是否全為不透水面積
        /// </summary>
        private bool perviousAllZero = true;

        /// <summary>
        /// 總面積上限
        /// </summary>
        double totalArea = 10;

        /// <summary>
        /// All three dictionaries are keyed by the same duration values, and ValidateAll and
        /// checkInvalidSubcatchmentAreas index them on that basis.
        /// </summary>
        IDictionary<double, bool> _custom = new Dictionary<double, bool>();
        IDictionary<double, double[]> _pervious = new Dictionary<double, double[]>();
        IDictionary<double, double[]> _impervious = new Dictionary<double, double[]>();

        /// <summary>
        /// 宣告子集水區的預設方式
        /// </summary>
        /// <param name="setPerviousAllZero">若為設定為全不透水則其值為true, 反之為全透水</param>
        public SubcatchmentAreaProvider(bool setPerviousAllZero)
        {
            this.perviousAllZero = setPerviousAllZero;

            int n;
            double delta;
            foreach (var duration in ValuePredictorHelper.StdDurationValues)
            {
                // SuggestTimeInterval proposes the slot count n, and the three durations below
                // override it. For example, 120 gets 8 slots of 15, so those durations always
                // start with these array lengths.
                ValuePredictorHelper.SuggestTimeInterval(duration, out n, out delta);

                if (duration == 120)
                {
                    n = 8;
                    delta = 15;
                }
                else if (duration == 180)
                {
                    n = 6;
                    delta = 30;
                }
                else if (duration == 360)
                {
                    n = 6;
                    delta = 60;
                }

                // Every duration starts uncustomized with zero-filled arrays, which
                // initSubcatchmentAreas fills next.
                _custom.Add(duration, false);
                _pervious.Add(duration, new double[n]);
                _impervious.Add(duration, new double[n]);
            }

            this.initSubcatchmentAreas();

            // 設定預設值
            this.Tc = ValuePredictorHelper.StdDurationValues[0];
        }

        /// <summary>
        /// Rebuilds all three dictionaries exactly as the constructor does and drops every custom
        /// set, but leaves Tc and perviousAllZero as they are.
        /// </summary>
        private void ResetSubcatchmentAreaProvider()
        {
            _pervious.Clear();
            _impervious.Clear();
            _custom.Clear();

            int n;
            double delta;
            foreach (var duration in ValuePredictorHelper.StdDurationValues)
            {
                ValuePredictorHelper.SuggestTimeInterval(duration, out n, out delta);

                if (duration == 120)
                {
                    n = 8;
                    delta = 15;
                }
                else if (duration == 180)
                {
                    n = 6;
                    delta = 30;
                }
                else if (duration == 360)
                {
                    n = 6;
                    delta = 60;
                }

                _custom.Add(duration, false);
                _pervious.Add(duration, new double[n]);
                _impervious.Add(duration, new double[n]);
            }

            this.initSubcatchmentAreas();
        }

        /// <summary>
        /// 初始化子集水區面積值
        /// </summary>
        private void initSubcatchmentAreas()
        {
            // Walks every duration, not just Tc, and skips sets marked custom. For example, 8
            // slots with totalArea 10 put 1.25 in each slot of one array and 0 in the other.
            foreach (double t in this._custom.Keys)
            {
                if (!_custom[t])
                {
                    int n = this._pervious[t].Length;
                    double d = this.totalArea / n;

                    if (this.perviousAllZero)
                    {
                        for (int i = 0; i < n; i++)
                        {
                            this._pervious[t][i] = 0;
                            this._impervious[t][i] = d;
                        }
                    }
                    else
                    {
                        for (int i = 0; i < n; i++)
                        {
                            this._pervious[t][i] = d;
                            this._impervious[t][i] = 0;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 驗證是否 SubcatchmentAreas 是否滿足總面積的要求
        /// </summary>
        /// <returns></returns>
        public bool Validate()
        {
            // Checks only the set selected by Tc, allowing a tolerance of 0.001 on the summed
            // pervious and impervious areas.
            return Math.Abs(this.SumOfCatchmentArea - this.totalArea) < 0.001;
        }

        public bool ValidateAll()
        {
            // Sums pervious areas first and then adds impervious areas per key, so every
            // impervious key must also be in the pervious dictionary. Every duration must match
            // totalArea, and an empty dictionary passes.
            var result = new Dictionary<double, double>();            
            foreach (var item in this._pervious)
            {
                result.Add(item.Key, item.Value.Sum());
            }
            foreach (var item in this._impervious)
            {
                result[item.Key] = result[item.Key] + item.Value.Sum();
            }
            return result.All((x) => Math.Abs(x.Value - this.totalArea) < 0.001);
        }

        /// <summary>
        /// 設定要 tc 平均流達長度
        /// </summary>
        /// <param name="tc"></param>
        public void Update(double tc)
        {
            // tc is not checked against the keys, and the recalculation that follows uses it at
            // once.
            this.Tc = tc;
            this.RecalcSubcatchmentAreas();
        }

        private void checkInvalidSubcatchmentAreas()
        {
            // Forces the fixed slot counts 8, 6 and 6 for durations 120, 180 and 360. A mismatched
            // pervious length replaces both arrays with zero-filled ones and discards their
            // values. All three keys must exist.
            if (this._pervious[120].Length != 8)
            {
                this._pervious[120] = new double[8];
                this._impervious[120] = new double[8];
            }

            if (this._pervious[180].Length != 6)
            {
                this._pervious[180] = new double[6];
                this._impervious[180] = new double[6];
            }

            if (this._pervious[360].Length != 6)
            {
                this._pervious[360] = new double[6];
                this._impervious[360] = new double[6];
            }
        }

        /// <summary>
        /// 非 user deifned 時 重新計算 subcatchment areas
        /// </summary>
        public void RecalcSubcatchmentAreas()
        {
            // Touches only the set selected by Tc, and only when that set is not custom. For
            // example, 6 slots with totalArea 10 give about 1.6667 each.
            if (!this.custom)
            {
                var n = this.Count;
                var d = this.totalArea / n;

                if (this.perviousAllZero)
                {
                    for (int i = 0; i < n; i++)
                    {
                        this.pervious[i] = 0;
                        this.impervious[i] = d;
                    }
                }
                else
                {
                    for (int i = 0; i < n; i++)
                    {
                        this.pervious[i] = d;
                        this.impervious[i] = 0;
                    }
                }
            }
        }

        /// <summary>
        /// 陣列值
        /// </summary>
        /// <returns></returns>
        public IEnumerable<double> GetPervious()
        {
            // This is a deferred iterator: values are read when enumerated, from whichever set Tc
            // selects at that moment.
            for (int i = 0; i < Count; i++)
            {
                yield return this.pervious[i];
            }
        }

        /// <summary>
        /// 陣列值
        /// </summary>
        /// <returns></returns>
        public IEnumerable<double> GetImpervious()
        {
            for (int i = 0; i < Count; i++)
            {
                yield return this.impervious[i];
            }
        }

        /// <summary>
        /// 設定透水面積值
        /// </summary>
        /// <param name="index"></param>
        /// <param name="perviousValue"></param>
        public void SetPerviousValue(int index, double perviousValue)
        {
            // Out-of-range indices are ignored, and the set is marked custom only when the value
            // actually changes.
            if (index < 0 || index >= Count) return;
            if (this.pervious[index] != perviousValue)
            {
                this.pervious[index] = perviousValue;
                this.custom = true;
            }
        }

        /// <summary>
        /// 設定非透水面積值
        /// </summary>
        /// <param name="index"></param>
        /// <param name="imperviousValue"></param>
        public void SetImperviousValue(int index, double imperviousValue)
        {
            if (index < 0 || index >= Count) return;
            if (impervious[index] != imperviousValue)
            {
                this.impervious[index] = imperviousValue;
                this.custom = true;
            }
        }

        public void SetValues(double[] perviousValues, double[] imperviousValues)
        {
            // A wrong-length array rejects the whole call with no change, while a null array
            // leaves that side as it is. The copy does not set the custom flag, so a later
            // recalculation can overwrite the copied values unless the set was already custom.
            if ((perviousValues != null && perviousValues.Length != Count) || (imperviousValues != null && imperviousValues.Length != Count)) return;

            if (perviousValues != null)
                Array.Copy(perviousValues, 0, this.pervious, 0, Count);
            if (imperviousValues != null)
                Array.Copy(imperviousValues,0,this.impervious, 0, Count);
            // Runs over the 120, 180 and 360 sets, not only the Tc set, and can replace any of
            // them whose length is off.
            this.checkInvalidSubcatchmentAreas();
        }

        public void Reset()
        {
           // Affects only the Tc set; a set that is not custom is left as it is.
           if (this.custom)
            {
                this.custom = false;
                this.RecalcSubcatchmentAreas();
            }
        }

        public void ResetAll()
        {
            // ToList snapshots the keys before the loop writes into the dictionary, and
            // initSubcatchmentAreas then refills every duration.
            foreach (var t in this._custom.Keys.ToList())
            {
                this._custom[t] = false;
            }

            this.initSubcatchmentAreas();
        }

        /// <summary>
        /// 使用者是否有自訂陣列值
        /// </summary>
        public bool UserDefined
        {
            get { return this.custom; }
        }

        /// <summary>
        /// 陣列長度
        /// </summary>
        public int Count
        {
            get
            {
                // Taken from the pervious array of the Tc set; loops that index both arrays up to
                // Count need the impervious array to be at least as long.
                return pervious.Length;
            }
        }

        /// <summary>
        /// 回傳所有子集水區面積加總
        /// </summary>
        public double SumOfCatchmentArea
        {
            get
            {
                double sum = 0;
                for (int i = 0; i < Count; i++)
                {
                    sum += pervious[i] + impervious[i];
                }
                return sum;
            }
        }

        /// <summary>
        /// 總面積
        /// </summary>
        public double TotalArea
        {
            get { return totalArea; }
            set
            {
                // A changed total respreads only the Tc set, and only if that set is not custom.
                // Other durations keep values spread from the old total until ResetAll or their
                // own recalculation.
                if (this.totalArea != value)
                {
                    this.totalArea = value;
                    this.RecalcSubcatchmentAreas();
                }
            }
        }

        /// <summary>
        /// 記錄這裡是要取哪一個 Tc
        /// </summary>
        public double Tc { get; private set; }

        public IDictionary<double, double[]> GetPerviousAll()
        {
            // These return the live dictionaries, so changes made by callers act directly on the
            // provider's state.
            return this._pervious;
        }

        public IDictionary<double, double[]> GetImperviousAll()
        {
            return this._impervious;
        }

        public IDictionary<double, bool> GetCustomAll()
        {
            return this._custom;
        }

        public static SubcatchmentAreaProvider Create(double tc, double totalArea, IDictionary<double, double[]> pv, IDictionary<double, double[]> impv, IDictionary<double, bool> custom)
        {
            // In the initializer, TotalArea is set first, so any recalculation it triggers runs on
            // the constructor-built arrays of the default Tc. Tc and the three caller dictionaries
            // then replace those, and the dictionaries are stored as given. tc must be a key of
            // the supplied dictionaries.
            var m = new SubcatchmentAreaProvider(false)
            {
                TotalArea = totalArea,
                Tc = tc,
                _custom = custom,
                _pervious = pv,
                _impervious = impv
            };

            m.checkInvalidSubcatchmentAreas();

            return m;
        }

        public void Serialize(BinaryWriter writer)
        {
            // Only the default-fill flag is written; areas, custom flags, Tc and totalArea are not
            // part of the record.
            const int VERSION = 1;
            writer.Write(VERSION);

            writer.Write(this.perviousAllZero);
        }

        public void Deserialize(BinaryReader reader)
        {
            int VERSION = reader.ReadInt32();
            if (VERSION == 1)
            {
                // Restoring the flag does not refill any array; the refill happens only on the
                // next recalculation, Reset or ResetAll.
                this.perviousAllZero = reader.ReadBoolean();
            }
        }

        public void CopyTo(SubcatchmentAreaProvider target)
        {
            // Delegates to Copy.CopyObject with this instance as the source; CopyFrom copies the
            // other way.
            Copy.CopyObject<SubcatchmentAreaProvider>(this, target);
        }

        public void CopyFrom(SubcatchmentAreaProvider source)
        {
            Copy.CopyObject<SubcatchmentAreaProvider>(source, this);
        }

    }
}
