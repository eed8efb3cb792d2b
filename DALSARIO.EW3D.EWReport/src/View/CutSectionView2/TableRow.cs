/*
 * Holds up to two height values per x for one table row, plus the row height and index used in
 * layout. The indexer keeps the first value at an x in values and a differing one in sharedValues;
 * HighestZ, LowestZ and Values read both.
 */
using DALSARIO.Geometry;
using DALSARIO.Parameters.EW3D;
using System.Collections.Generic;

namespace DALSARIO.EW3D.EWReport.View.CutSectionView2
{
    public class TableRow
    {
        /// <summary>
        /// Created only when a second, different value arrives for an x; it holds at most one extra
        /// value per x.
        /// </summary>
        private Dictionary<double, double> sharedValues;

        private Dictionary<double, double> values;

        public TableRow()
        {
            this.values = new Dictionary<double, double>();
        }

        public double Height { get; set; }

        public double this[double x]
        {
            set
            {
                if (!this.values.ContainsKey(x))
                {
                    this.values[x] = value;
                    return;
                }

                // A repeat of the stored value, within the zero tolerance, is ignored.
                if (DALSARIO.Geometry.Epsilon.IsValueZero(this.values[x] - value))
                {
                    return;
                }

                if (this.sharedValues == null)
                {
                    this.sharedValues = new Dictionary<double, double>();
                }

                // A later differing value overwrites any earlier second value at this x.
                this.sharedValues[x] = value;
            }
        }

        /// <summary>
        /// LabelPoints treats -1 as a row that gets no text and otherwise orders rows by this
        /// value.
        /// </summary>
        public double Index { get; set; }
        public string Name { get; set; }

        private CutSectionLabel Type { get; set; }

        public double? HighestZ(double x)
        {
            // Returns null when x has no first value; keys match exactly, so a nearby x does not
            // count.
            var z = (double?)null;
            if (this.values.ContainsKey(x))
            {
                z = this.values[x];
                if (this.sharedValues != null && this.sharedValues.ContainsKey(x))
                {
                    z = this.sharedValues[x] > z ? this.sharedValues[x] : z;
                }
            }

            return z;
        }

        public double? LowestZ(double x)
        {
            var z = (double?)null;
            if (this.values.ContainsKey(x))
            {
                z = this.values[x];
                if (this.sharedValues != null && this.sharedValues.ContainsKey(x))
                {
                    z = this.sharedValues[x] < z ? this.sharedValues[x] : z;
                }
            }

            return z;
        }

        public IEnumerable<double> Values(double x)
        {
            if (this.values.ContainsKey(x))
            {
                // Yields the first value, then the second if there is one.
                yield return this.values[x];
            }

            if (this.sharedValues != null && this.sharedValues.ContainsKey(x))
            {
                yield return this.sharedValues[x];
            }
        }
    }
}
