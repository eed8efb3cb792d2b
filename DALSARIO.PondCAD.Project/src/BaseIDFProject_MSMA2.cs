/*
 * Holds the inputs of a rainfall project that uses per-station IDF coefficients: storm duration in
 * hours, ARI, a station chosen by state and location name, optional latitude and longitude in
 * degrees, minutes and seconds, and an IDFCoefficient object. A station can be picked by name
 * through SetLocation, which finds its index in the FC4UrbanCentre list, or found from coordinates
 * through NearestLocation, which searches for the closest gauge. LocationIndex raises change
 * notifications so that bound views refresh CanProceedToCalculation. Deserialize reads the common
 * fields and then either reads the coefficients or, for version 1 data, takes them from the
 * station table for the current ARI.
 */
using System;
using System.IO;
using System.Linq.Expressions;
using System.ComponentModel;

using DALSARIO.Parameters;
using DALSARIO.PondCAD.Engine;
using DALSARIO.PondCAD.Engine.IDF_MSMA2;
using DALSARIO.Utilities.Interface;
using DALSARIO.Utilities;

namespace DALSARIO.PondCAD.Project
{
    [Description("IDF MSMA 2")]
    public class BaseIDFProject_MSMA2 : IIDFProject_MSMA2, IPMProject, INotifyPropertyChanged, IMESSerialize, IMESCopy<BaseIDFProject_MSMA2>
    {
        #region ------------- Properties -------------------------------

        public bool IsLegacyProject { get { return true; } }

        public string Name { get; set; } = string.Empty;

        public BaseIDFProject_MSMA2()
        {
            ProjectProgress = ProjectStateEnum.Initial;

            State = Location = string.Empty;
            LocationIndex = -1;
            IDFCoefficient = new IDFCoefficient();
        }

        #region --- Proceed to Calculation ---

        public bool CanProceedToCalculation
        {
            get
            {
                // A NaN duration or an unresolved station (-1) blocks the calculation. The
                // duration range is checked separately by IsWithinRange.
                if (double.IsNaN(StormDurationHours) || LocationIndex == -1) { return false; }
                return true;
            }
        }

        public bool IsWithinRange()
        {
            // Accepts 5/60 h (about 0.083) to 72 h inclusive; for example, 0.05 h fails and 1 h
            // passes. A NaN duration fails both comparisons and so returns true here.
            if (StormDurationHours < MinHour || StormDurationHours > MaxHour)
                return (false);

            return (true);
        }

        public bool allARIs
        {get; set;
        }

        public string ToolTip
        {
            get
            {
                if (!CanProceedToCalculation)
                {
                    return "Select a proper location and/or specify a storm duration";
                }
                return null;
            }
        }
        #endregion

        #endregion

        #region ------------- Notify Change of Properties --------------

        public event PropertyChangedEventHandler PropertyChanged;

        void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region ------------- Implements as IIDFProject ----------------

        public ProjectStateEnum ProjectProgress { get; set; }
        
        double stormDuration = 1;

        public double StormDurationHours
        {
            get { return stormDuration; }
            set
            {
                // Any value, NaN included, is accepted. Validity is judged later by
                // CanProceedToCalculation and IsWithinRange.
                stormDuration = value;
                ProjectProgress = ProjectStateEnum.Incomplete;
            }
        }

        ARIValues ari = ARIValues.TenYears;

        public ARIValues ARI
        {
            get { return ari; }
            set { ari = value; ProjectProgress = ProjectStateEnum.Incomplete; }
        }
        #endregion

        #region --------------- Location Setting - Method I ---------------------

        /// <summary>
        /// Locations' state
        /// </summary>
        public string State { get; set; }

        /// <summary>
        /// Select a hydrologic station
        /// </summary>
        public string Location { get; set; }

        #endregion

        #region IDF Coefficient (MSMA 2)
        /// <summary>
        /// A - D Coefficient of IDF
        /// </summary>
        public IDFCoefficient IDFCoefficient { get; }
        #endregion

        #region --------------- Location Setting - Method II ---------------------
        /// <summary>
        /// Nearest City Location
        /// </summary>
        public int LocationIndex { 
            get { return _locationIndex; }
            set { 
                _locationIndex = value; 
                // CanProceedToCalculation is derived from LocationIndex, so a second notification
                // is raised for it; without it, views bound to that property would not refresh.
                OnPropertyChanged("LocationIndex"); 
                OnPropertyChanged("CanProceedToCalculation");
            }               }

        /// <summary>
        /// Starts at 0, but the constructor sets -1 through the property, and -1 is the "no
        /// station" value tested elsewhere in the class.
        /// </summary>
        private int _locationIndex;

        /// <summary>
        /// Latitude Location
        ///  </summary>
        public double LatitudeDeg { get; set; }
        public double LatitudeMin { get; set; }
        public double LatitudeSec { get; set; }




        public double Latitude
        {
            get {
                // Any NaN component makes the whole latitude NaN, and NearestLocation treats that
                // as no coordinate.
                if (!double.IsNaN(LatitudeDeg) && !double.IsNaN(LatitudeMin) && !double.IsNaN(LatitudeSec))
                {
                    double Lat0;
                    if (LatitudeDeg >= 0)
                        Lat0 = LatitudeDeg;
                    else
                        Lat0 = 360 + LatitudeDeg;
                    // Converts to decimal degrees: 3°30'36" gives 3 + 0.5 + 0.01 = 3.51. A
                    // negative degree value is first shifted by 360, so -3°30'0" gives 357 + 0.5 =
                    // 357.5; minutes and seconds are always added.
                    double Lat = Lat0 + (LatitudeMin / 60) + (LatitudeSec / 3600);
                    return Lat;
                }
                return (double.NaN);
            }
        }



        /// <summary>
        /// Longitude Location
        /// </summary>
        ///
        public double LongitudeDeg { get; set; }
        public double LongitudeMin { get; set; }
        public double LongitudeSec { get; set; }

        public double Longitude
        {
            get
            {
                if (!double.IsNaN(LongitudeDeg) && !double.IsNaN(LongitudeMin) && !double.IsNaN(LongitudeSec))
                {
                    double Lon0;
                    if (LongitudeDeg >= 0)
                        Lon0 = LongitudeDeg;
                    else
                        Lon0 = 360 + LongitudeDeg;
                    // Same conversion as Latitude; for example, 101°42'0" gives 101 + 0.7 = 101.7.
                    double Lon = Lon0 + (LongitudeMin / 60) + (LongitudeSec / 3600);
                    return Lon;
                }
                return (double.NaN);
            }
        }


        public string NearestLocation
        {
            get {
                if (!double.IsNaN(Latitude) && !double.IsNaN(Longitude))
                {
                    // All six components at zero counts as no coordinate entered, so no search
                    // runs.
                    if (LatitudeDeg != 0 || LatitudeSec != 0 || LatitudeMin != 0 || LongitudeDeg != 0 || LongitudeMin != 0 || LongitudeSec!=0)
                    {
                        NearestGaugeLocation calc = new NearestGaugeLocation(Latitude, Longitude);
                        calc.calculate();
                        // The getter writes distance as a side effect, so distance is only current
                        // after NearestLocation has been read. The returned text is the station's
                        // state and location joined by " - ".
                        distance = calc.distance;
                        return FC4UrbanCentre.Instance.List[calc.NearestLocation].State + " - " + FC4UrbanCentre.Instance.List[calc.NearestLocation].Location;
                    }
                }
                // distance is NaN whenever no nearest station was computed.
                distance = double.NaN;
                return (string.Empty);
            }
        }

        public double distance { get; set; }
        #endregion

        public static double MinHour { get { return 5.0 / 60; } }

        public static double MaxHour { get { return 72.0; } }

        public void SetLocation(string state, string loc)
        {
            State = state;
            Location = loc;
            ProjectProgress = ProjectStateEnum.Incomplete;

            if (!string.IsNullOrEmpty(state) && !string.IsNullOrEmpty(loc))
            {
                FCDetail detail = FC4UrbanCentre.Instance.Find(state, loc);
                int index = FC4UrbanCentre.Instance.GetIndex(detail);
                LocationIndex = index;
            }
        }


        /// <summary>
        /// Resets only ARI, the station names, the index and the progress; duration, coordinates
        /// and coefficients keep their values.
        /// </summary>
        public void Reset()
        {
            ari = ARIValues.TenYears;

            State = Location = string.Empty;
            LocationIndex = -1;
            ProjectProgress = ProjectStateEnum.Incomplete;
        }

        #region --- Serialize / Deserialize ---

        public void Serialize(BinaryWriter writer)
        {
            // Version 2 adds the coefficient block after the coordinates. The field order must
            // match Deserialize.
            int version = 2;
            writer.Write(version); 

            writer.Write(StormDurationHours);
            writer.Write((int)ProjectProgress);
            writer.Write((int)ARI);

            writer.Write(State);
            writer.Write(Location);
            writer.Write(LatitudeDeg);
            writer.Write(LatitudeMin);
            writer.Write(LatitudeSec);
            writer.Write(LongitudeDeg);
            writer.Write(LongitudeMin);
            writer.Write(LongitudeSec);
            IDFCoefficient.Serialize(writer);
        }

        public void Deserialize(BinaryReader reader)
        {
            var version = reader.ReadInt32();
            StormDurationHours = reader.ReadDouble();
            ProjectProgress = (ProjectStateEnum)reader.ReadInt32();
            ARI = (ARIValues)reader.ReadInt32();
            State = reader.ReadString();
            // The stored location name goes through StationCorrection.CorrectionToLocation before
            // use, so the name set on the project can differ from the one in the file.
            Location = StationCorrection.CorrectionToLocation(reader.ReadString());
            LatitudeDeg = reader.ReadDouble();
            LatitudeMin = reader.ReadDouble();
            LatitudeSec = reader.ReadDouble();
            LongitudeDeg = reader.ReadDouble();
            LongitudeMin = reader.ReadDouble();
            LongitudeSec = reader.ReadDouble();
            
            // Resolves LocationIndex before the coefficient step, because ResetIDFCoefficient
            // needs the index. It also sets ProjectProgress to Incomplete, overriding the value
            // read above.
            SetLocation(State, Location);

            // Version 1 data has no coefficient block, so nothing more is read and the
            // coefficients come from the station table.
            if (version == 1)
            {
                ResetIDFCoefficient();
            }
            else
            {
                IDFCoefficient.Deserialize(reader);
            }
        }

        public void ResetIDFCoefficient()
        {
            // With no station resolved, the current coefficients are kept. Otherwise they are
            // replaced by the station's set for the current ARI, so ARI and LocationIndex must be
            // set first.
            if (LocationIndex != -1)
            {
                IDFCoefficient.Coefficients = FC4UrbanCentre.Instance.List[LocationIndex].coef[ARI];
            }
        }
        #endregion

        #region ------------    Copy     ----------------
        public void CopyTo(BaseIDFProject_MSMA2 target)
        {
            Copy.CopyTo(this, target);
        }

        public void CopyFrom(BaseIDFProject_MSMA2 source)
        {
            Copy.CopyFrom(this, source);
        }
        #endregion
    }
}
