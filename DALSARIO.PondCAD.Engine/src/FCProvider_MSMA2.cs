/*
 * Keeps, for one chosen state and location, a map from ARI to CoefficientItem (λ, K, θ, ƞ and
 * CCF). The map starts as the FC4UrbanCentre entry's coefficients, and user values can overwrite
 * entries. SetLocation resolves the location index and calls set, which clears and refills the
 * map; Reset does the same. Paired getters return coefficients, latitude and longitude either as
 * four-item arrays or as separate out values. Serialize and Deserialize write and read the names,
 * the index and the whole map in one fixed order, starting with a version number.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.PondCAD.Engine
{
    using DALSARIO.PondCAD.Engine.IDF_MSMA2;
    using DALSARIO.Utilities.Interface;
    using DALSARIO.Utilities.Utils;
    using System.IO;

    public sealed class FCProvider_MSMA2 : IMESSerialize
    {
        public string State { get; set; }
        public string Location { get; set; }
        public int LocationIndex { get; private set; }
        /// <summary>
        /// Holds the defaults loaded for the location as well as any user changes; both GetFC
        /// overloads read only this map.
        /// </summary>
        Dictionary<ARIValues, FCDetail.CoefficientItem> fcvaluesUserDefined = new Dictionary<ARIValues, FCDetail.CoefficientItem>();
        public FCProvider_MSMA2()
        {
            LocationIndex = -1;
            Location = string.Empty;
            State = string.Empty;
        }

        public void SetLocation()
        {
            SetLocation(State, Location);
        }

        public void SetLocation(string state, string location)
        {
            State = state;
            Location = location;
            if (!string.IsNullOrEmpty(state) && !string.IsNullOrEmpty(location))
            {
                var fcd = FC4UrbanCentre.Instance.Find(state, location);
                var idx = FC4UrbanCentre.Instance.GetIndex(fcd);
                LocationIndex = idx;

                set();
            }
        }
        /// <summary>
        /// Hands back a new default CoefficientItem for a missing ARI rather than null.
        /// </summary>
        public FCDetail.CoefficientItem GetFC(ARIValues ari)
        {
            if (fcvaluesUserDefined.ContainsKey(ari))
                return fcvaluesUserDefined[ari];
            return new FCDetail.CoefficientItem();
        }

        public bool GetFC(ARIValues ari, out double[] fcs)
        {
            if (fcvaluesUserDefined.ContainsKey(ari))
            {
                // Unpacks the item in the order λ, K, θ, ƞ; CCF is left out of the array.
                fcs = new double[4];
                fcs[0] = fcvaluesUserDefined[ari].λ;
                fcs[1] = fcvaluesUserDefined[ari].K;
                fcs[2] = fcvaluesUserDefined[ari].θ;
                fcs[3] = fcvaluesUserDefined[ari].ƞ;
                return fcs == null ? false : true;
            }

            fcs = null;
            return false;
        }

        public bool GetMasmaValue(ARIValues ari, out double λ, out double K, out double θ, out double ƞ)
        {
            var fcs = new double[4];
            // Splits the four-item default array into separate values; all four stay 0 when the
            // lookup fails.
            var result = GetMasmaValue(ari, out fcs);

            λ = K = θ = ƞ = 0;

            if (result)
            {
                λ = fcs[0];
                K = fcs[1];
                θ = fcs[2];
                ƞ = fcs[3];
            }
            return result;
        }

        public bool GetMasmaValue(ARIValues ari, out double[] fcs)
        {
            // Indexes coef[ari] with no ContainsKey check, so the ARI is expected to be present in
            // the location's entry.
            if (LocationIndex > -1)
            {
                var fcd = FC4UrbanCentre.Instance.List[LocationIndex];
                if (fcd.coef[ari].IsValid())
                {
                    fcs = fcd.coef[ari].ToArray();
                    return fcs == null ? false : true;
                }
            }
            fcs = null;
            fcs = new double[4];
            return false;
        }

        public void AddUserDefined(ARIValues ari, FCDetail.CoefficientItem coeff)
        {
            AddUserDefined(ari, coeff.λ, coeff.K, coeff.θ, coeff.ƞ, coeff.CCF);
        }

        public void AddUserDefined(ARIValues ari, double λ, double K, double θ, double ƞ, double ccfVal)
        {
            // Indexer assignment inserts or overwrites, so repeated calls for one ARI keep the
            // last values.
            fcvaluesUserDefined[ari] = new FCDetail.CoefficientItem(λ, K, θ, ƞ, ccfVal);
        }

        public void RemoveUserDefined(ARIValues ari)
        {
            // Restores one ARI to the location's default, CCF included; LocationIndex must be
            // above -1 to index the list.
            var item = FC4UrbanCentre.Instance.List[LocationIndex].coef[ari];
            AddUserDefined(ari, item.λ, item.K, item.θ, item.ƞ, item.CCF);
        }

        public bool GetLatitudeValue(out double deg, out double min, out double sec, out double rad)
        {
            double[] lat;
            bool result = GetLatitudeValue(out lat);
            deg = min = sec = rad = 0;
            if (result)
            {
                deg = lat[0];
                min = lat[1];
                sec = lat[2];
                rad = lat[3];
            }
            return result;
        }

        /// <summary>
        /// On success the four values come in the order the overload above names them: deg, min,
        /// sec, rad.
        /// </summary>
        public bool GetLatitudeValue(out double[] lat)
        {
            if (LocationIndex > -1)
            {
                var fcd = FC4UrbanCentre.Instance.List[LocationIndex];
                lat = fcd.latValue.ToArray();
                return lat == null ? false : true;
            }
            lat = null;
            lat = new double[4];
            return false;
        }

        public bool GetLongitudeValue(out double deg, out double min, out double sec, out double rad)
        {
            double[] lon;
            bool result = GetLongitudeValue(out lon);
            deg = min = sec = rad = 0;
            if (result)
            {
                deg = lon[0];
                min = lon[1];
                sec = lon[2];
                rad = lon[3];
            }
            return result;
        }

        /// <summary>
        /// Same scheme as the latitude lookup, read from the location's longValue.
        /// </summary>
        public bool GetLongitudeValue(out double[] lon)
        {
            if (LocationIndex > -1)
            {
                var fcd = FC4UrbanCentre.Instance.List[LocationIndex];
                lon = fcd.longValue.ToArray();
                return lon == null ? false : true;
            }
            lon = null;
            lon = new double[4];
            return false;
        }

        /// <summary>
        /// Clearing first keeps updateFC's Add calls from meeting keys already present, where
        /// Dictionary.Add would throw; with no location the map stays empty.
        /// </summary>
        public void set()
        {
            fcvaluesUserDefined.Clear();
            if (LocationIndex > -1)
            {
                var fcd = FC4UrbanCentre.Instance.List[LocationIndex];
                updateFC(fcd);
            }
        }

        /// <summary>
        /// Same steps as set: drops every user change and reloads the location's defaults.
        /// </summary>
        public void Reset()
        {
            fcvaluesUserDefined.Clear();
            if (LocationIndex > -1)
            {
                var fcd = FC4UrbanCentre.Instance.List[LocationIndex];
                updateFC(fcd);
            }
        }

        private void updateFC(FCDetail fcd)
        {
            var list = EnumUtils.GetValues<ARIValues>();
            foreach (var item in fcd.coef)
            {
                fcvaluesUserDefined.Add(item.Key, item.Value);
            }
        }

        public void Serialize(BinaryWriter writer)
        {
            // Layout is an int version, Location, an int LocationIndex, State, an int count, then
            // for each entry the ARI as an int followed by the item's own serialized data.
            int version = 1;
            writer.Write(version);

            writer.Write(Location);
            writer.Write(LocationIndex);
            writer.Write(State);

            writer.Write(fcvaluesUserDefined.Count);
            foreach (var item in fcvaluesUserDefined)
            {
                writer.Write(((int)item.Key));
                item.Value.Serialize(writer);
            }
        }
        public void Deserialize(BinaryReader reader)
        {
            // Reads in the same order Serialize writes. LocationIndex is taken as stored rather
            // than re-resolved from State and Location, and the map is cleared before it is
            // refilled.
            int version = reader.ReadInt32();
            Location = reader.ReadString();
            LocationIndex = reader.ReadInt32();
            State = reader.ReadString();

            int count = reader.ReadInt32();
            fcvaluesUserDefined.Clear();
            for (int i = 0; i < count; i++)
            {
                ARIValues key = ((ARIValues)reader.ReadInt32());
                FCDetail.CoefficientItem value = new FCDetail.CoefficientItem();
                value.Deserialize(reader);
                fcvaluesUserDefined.Add(key, value);
            }
        }
    }
}
