/*
 * Holds a set of four coefficients for each ARI at one state and location. The sets are loaded
 * from the FC4UrbanCentre singleton's entry for that location, and user values can override them.
 * SetLocation resolves the location index; with reset on, it clears and reloads every coefficient
 * from that entry. Reset reloads all keys and ResetDefault reloads one. IsCustomMinorCoefficient
 * compares a held set with the location's valid defaults, and GetInvalidARIs reports keys whose
 * set is null or all zero. Nothing is reloaded while LocationIndex is -1.
 */
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.PondCAD.Engine
{
    using PondCAD.Engine.IDF;
    using Utilities.Interface;

    public sealed class FCProvider
    {
        /// <summary>
        /// Maps each ARI to its four coefficients; a null array counts as missing in GetFC and as
        /// invalid in GetInvalidARIs.
        /// </summary>
        private Dictionary<ARIValues, double[]> fcvalues = new Dictionary<ARIValues, double[]>();

        public string State { get; set; }
        public string Location { get; set; }
        public int LocationIndex { get; private set; }

        public FCProvider()
        {
            // -1 marks that no location is chosen; every lookup into FC4UrbanCentre.Instance.List
            // first checks for an index above -1.
            LocationIndex = -1;
            Location = string.Empty;
            State = string.Empty;
        }

        public void Setfcvalues(Dictionary<ARIValues, double[]> fcVal)
        {
            // Stores the caller's dictionary itself, not a copy, so later edits made here also
            // show in the caller's dictionary.
            fcvalues = fcVal;
        }

        public void SetLocation()
        {
            SetLocation(State, Location, true);
        }

        public void SetLocation(string state, string location, bool reset = true)
        {
            State = state;
            Location = location;
            // With an empty state or location the names are still stored, but the index and
            // coefficients keep their earlier values.
            if (!string.IsNullOrEmpty(state) && !string.IsNullOrEmpty(location))
            {
                var fcd = FC4UrbanCentre.Instance.Find(state, location);
                var idx = FC4UrbanCentre.Instance.GetIndex(fcd);
                LocationIndex = idx;

                if (reset)
                    Reset();
            }
        }

        public bool IsCustomMinorCoefficient(ARIValues ariValues)
        {
            if (fcvalues.ContainsKey(ariValues) == false) return false;
            if (fcvalues[ariValues] == null) return false;

            // True only when a valid default exists and differs in at least one of the first four
            // positions, e.g. held {1,2,3,4} against default {1,2,3,5}. With no valid default the
            // result is false.
            var originalFCs = fcvalues[ariValues];
            var masmaFCs = new double[4];
            if (!GetMasmaValue(ariValues, out masmaFCs))
                return false;

            for (int i = 0; i < masmaFCs.Length; i++)
            {
                if (originalFCs[i] != masmaFCs[i])
                    return true;
            }

            return false;
        }

        public bool GetFC(ARIValues key, out double[] fcs)
        {
            if (fcvalues.ContainsKey(key))
            {
                fcs = fcvalues[key];
                return fcs == null ? false : true;
            }

            fcs = null;
            return false;
        }

        /// <summary>
        /// Returns null when the key is absent or its stored array is null.
        /// </summary>
        public double[] GetFC(ARIValues key)
        {
            double[] fcs;
            GetFC(key, out fcs);
            return fcs;
        }

        private bool GetMasmaValue(ARIValues key, out double[] fcs)
        {
            // Falls back to a zeroed four-item array and false when no location is set, the key is
            // missing or the default item fails IsValid.
            if (LocationIndex > -1)
            {
                var fcd = FC4UrbanCentre.Instance.List[LocationIndex];
                if (fcd.Coefficients.ContainsKey(key))
                {
                    var fccItem = fcd.Coefficients[key];
                    if (fccItem.IsValid())
                    {
                        fcs = fccItem.ToArray();
                        return fcs == null ? false : true;
                    }
                }
            }
            fcs = new double[4];
            return false;
        }

        public void AddUserDefined(ARIValues key, double a, double b, double c, double d)
        {
            // Inserts the key or overwrites it, storing the values in the order a, b, c, d.
            if (fcvalues.ContainsKey(key)) fcvalues[key] = new[] { a, b, c, d };
            else fcvalues.Add(key, new[] { a, b, c, d });
        }

        public void Reset()
        {
            // Drops user overrides only when a location exists; otherwise the map is left as it
            // is.
            if (LocationIndex > -1)
            {
                fcvalues.Clear();

                var fcd = FC4UrbanCentre.Instance.List[LocationIndex];
                SetFC(fcd);
            }
        }

        public double[] ResetDefault(ARIValues key)
        {
            // With no location, or no default for this key, returns a fresh zeroed array and
            // leaves the map alone; otherwise reloads that one key and returns the stored array.
            if (LocationIndex < 0) return new double[4];

            var fcd = FC4UrbanCentre.Instance.List[LocationIndex];
            if (!fcd.Coefficients.ContainsKey(key)) return new double[4];

            return SetFC(key, fcd);
        }

        /// <summary>
        /// Determine which of the ARIValues have invalid FC considering the changes.
        /// i.e. For selected city, e.g. Alor Setar:
        /// If all the coefficients for <= 50yr ARI has valid values, then we need to consider <= 50 yr as valid 
        /// else invalid.
        /// Note that this can be modified by the user setting the FC values.
        /// For cases whereby the original FC of Masma is invalid.
        /// </summary>
        public ARIValues[] GetInvalidARIs()
        {
            // A key counts as invalid when its array is null or its first four values are all
            // zero; e.g. {0,0,0.1,0} stays valid.
            return fcvalues
               .Where(item =>
               {
                   if (item.Value != null)
                   {
                       return
                           item.Value[0] == 0 &&
                           item.Value[1] == 0 &&
                           item.Value[2] == 0 &&
                           item.Value[3] == 0;
                   }
                   return true;
               })
               .Select(item => item.Key).ToArray();
        }

        public ARIValues[] GetOriginalInvalidARIs()
        {
            // Reads only the location's defaults, ignoring user overrides; returns an empty array
            // when no location is set.
            if (LocationIndex == -1)
                return new ARIValues[] { };

            var fcd = FC4UrbanCentre.Instance.List[LocationIndex];
            return fcd.Coefficients
               .Where(item => item.Value.IsValid() == false)
               .Select(item => item.Key).ToArray();
        }

        public bool IsAllARIWithValidFC
        {
            get { return GetInvalidARIs().Length == 0; /*count zero*/ }
        }

        private double[] SetFC(ARIValues ari, FCDetail fcd)
        {
            // Callers either check ContainsKey first or iterate the same Coefficients, so ari is
            // present here; Remove followed by Add replaces any existing entry.
            var item = fcd.Coefficients[ari];
            if (fcvalues.ContainsKey(ari)) fcvalues.Remove(ari);
            fcvalues.Add(ari, item.ToArray());
            return fcvalues[ari];
        }

        private void SetFC(FCDetail fcd)
        {
            // Copies every default key of the entry into the map through the single-key overload.
            fcd.Coefficients.ToList().ForEach(kvp => SetFC(kvp.Key, fcd));
        }
    }
}
