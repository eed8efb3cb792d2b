/*
 * Holds the state of a simplified-method pond project: location inputs, catchment area, and three
 * child calculators for sizing, detailing and pipe discharge design. The constructor gives each
 * child a reference to this object, so the children read Location and CatchmentArea from here
 * instead of keeping copies. Changing the catchment area or calling SetLocation moves
 * ProjectProgress to Incomplete. Reading NearestLocation runs a nearest-gauge search from the
 * degree-minute-second coordinates and updates NearestLocationIndex and distance as a side effect.
 * Saving and loading pass through to the three children in a fixed order under a version number.
 */
using DALSARIO.Parameters;
using DALSARIO.Parameters.PondCAD;
using DALSARIO.PondCAD.Engine;
using DALSARIO.PondCAD.Engine.OSD_Simplified;
using DALSARIO.Utilities.Interface;
using System;
using System.ComponentModel;
using System.IO;

namespace DALSARIO.PondCAD.Project
{
    [Description("OSD Simplified MSMA 2")]

    public class BaseOSDProject_MSMA2_SimplifiedMethod: IOSDProject_MSMA2_SimplifiedMethod, IPMProject, INotifyPropertyChanged, IMESSerialize, IMESCopy<BaseOSDProject_MSMA2_SimplifiedMethod>
    {
        #region private attributes
        double catchmentArea;
        /// <summary>
        /// Lookup of location names. NearestLocation indexes into its List with the gauge search
        /// result, and SetLocation searches it by name.
        /// </summary>
        FC4UrbanCentre locationList = new FC4UrbanCentre();
        #endregion

        #region Public attributes attributes
        public string Name { get; set; } = "";

        public string Location { get; set; } = "";

        public int[] checkedList { get; set; } = new int[0];
        #endregion

        #region Constructor
        public BaseOSDProject_MSMA2_SimplifiedMethod()
        {
            Type = PondProject.BelowGround;
            // -1 is also the value SetLocation stores when a name is not in the list, because
            // List.FindIndex returns -1 in that case.
            LocationIndex = -1;
            // The setter sees a change from zero and marks the project Incomplete. The
            // ProjectProgress assignment at the end of the constructor puts it back to None, so
            // that line must stay last.
            this.CatchmentArea = 0.800;
            // The sizing child starts with 0.200 impervious and 0.800 − 0.200 = 0.600 pervious
            // area, which add up to the initial catchment area.
            PondSizing = new PondSizingDevelopment_MSMA2_SimplifiedMethod(this, 0.200, this.CatchmentArea - 0.200);
            PondDetailing = new PondDetailingDevelopment_MSMA2_SimplifiedMethod(this);
            PipeDesign = new PipeDischargeDesign_MSMA2_SimplifiedMethod(this);

            ProjectProgress = ProjectStateEnum.None;
        }
        #endregion

        public bool IsLegacyProject
        {
            get
            {
                return true;
            }
        }

        public bool CanProceedToCalculation
        {
            get
            {
                return true;
            }
        }

        public string ToolTip
        {
            get
            {
                return null;
            }
        }
        public ProjectStateEnum ProjectProgress { get; set; }

        public OSDGroundLevel Type { get; set; }


        #region Location properties

        public int LocationIndex { get; set; }

        public double CatchmentArea
        {
            get => catchmentArea;
            set
            {
                // Only a real change marks the project Incomplete; assigning the same value leaves
                // ProjectProgress untouched.
                if (catchmentArea != value)
                {
                    catchmentArea = value;
                    ProjectProgress = ProjectStateEnum.Incomplete;
                }
            }
        }

        // Centroid coordinates [20160907]
        public double LatitudeDeg { get; set; }

        public double LatitudeMin { get; set; }

        public double LatitudeSec { get; set; }

        public double Latitude
        {
            get
            {
                // If any part is NaN, the whole latitude is NaN, and NearestLocation then treats
                // the coordinates as absent.
                if (double.IsNaN(LatitudeDeg) || double.IsNaN(LatitudeMin) || double.IsNaN(LatitudeSec))
                    return double.NaN;
                else
                {
                    double deg;
                    // A negative degree value is shifted up by 360 before minutes and seconds are
                    // added, so -3° 30' 0" gives 357 + 30/60 = 357.5. Minutes and seconds are
                    // always added, whatever the sign of the degrees.
                    if (LatitudeDeg < 0.0)
                        deg = 360.0 + LatitudeDeg;
                    else
                        deg = LatitudeDeg;
                    return deg + LatitudeMin / 60.0 + LatitudeSec / 3600.0;
                }
            }
        }

        public double LongitudeDeg { get; set; }

        public double LongitudeMin { get; set; }

        public double LongitudeSec { get; set; }

        public double Longitude
        {
            get
            {
                if (double.IsNaN(LongitudeDeg) || double.IsNaN(LongitudeMin) || double.IsNaN(LongitudeSec))
                    return double.NaN;
                else
                {
                    double deg;
                    // Same conversion as Latitude: 101° 42' 36" gives 101 + 0.7 + 0.01 = 101.71.
                    if (LongitudeDeg < 0.0)
                        deg = 360.0 + LongitudeDeg;
                    else
                        deg = LongitudeDeg;
                    return deg + LongitudeMin / 60.0 + LongitudeSec / 3600.0;
                }
            }
        }

        public int NearestLocationIndex { get; set; }

        public string NearestLocation
        {
            get
            {
                // All six parts at zero count as no coordinates entered, so no search is run from
                // the 0,0 point. The result is then an empty string, and distance is reset to NaN.
                if (!double.IsNaN(Latitude) && !double.IsNaN(Longitude) && ((LatitudeDeg != 0.0) ||
                                                                            (LatitudeMin != 0.0) ||
                                                                            (LatitudeSec != 0.0) ||
                                                                            (LongitudeDeg != 0.0) ||
                                                                            (LongitudeMin != 0.0) ||
                                                                            (LongitudeSec != 0.0)))
                {
                    // The index and distance from the search are stored on this object. distance
                    // and NearestLocationIndex are only current after this getter has been read.
                    NearestGaugeLocation newLoc = new NearestGaugeLocation(Latitude, Longitude);
                    newLoc.calculate();
                    NearestLocationIndex = newLoc.NearestLocation;
                    distance = newLoc.distance;
                    return locationList.List[NearestLocationIndex];
                }
                else
                {
                    distance = double.NaN;
                    return string.Empty;
                }
            }
        }

        public double distance { get; set; }

        public DALSARIO.Parameters.PondCAD.OSDImpvAreaSelection OSDImpvAreaSelection { get; set; }


        #endregion

        #region Simplified Method
        public PondSizingDevelopment_MSMA2_SimplifiedMethod PondSizing { get; }
        #endregion

        public PondDetailingDevelopment_MSMA2_SimplifiedMethod PondDetailing { get; }

        public PipeDischargeDesign_MSMA2_SimplifiedMethod PipeDesign { get; }


        #region helper function
        public void SetLocation(string loc)
        {
            Location = loc;
            // The project is marked Incomplete on every call, even when the name is unchanged.
            ProjectProgress = ProjectStateEnum.Incomplete;

            // For an empty or null name, LocationIndex keeps its previous value. Otherwise it
            // becomes the position of the name in the list, or -1 if the name is absent.
            if (!string.IsNullOrEmpty(Location))
            {
                int idx = locationList.List.FindIndex(x => x == Location);
                LocationIndex = idx;
            }
        }
        #endregion

        #region Serialization
        /// <summary>
        /// Only the three children are written, after version number 2. Name, Location, the
        /// coordinates and CatchmentArea are not part of this stream.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            writer.Write(2);

            PondSizing.Serialize(writer);
            PondDetailing.Serialize(writer);
            PipeDesign.Serialize(writer);
        }

        public void Deserialize(BinaryReader reader)
        {
            // A version 1 stream holds only the pipe design data. Version 2 holds sizing,
            // detailing and pipe data in the order Serialize writes them. Any other version number
            // reads nothing more.
            switch (reader.ReadInt32())
            {
                case 1:
                    {
                        PipeDesign.Deserialize(reader);
                        return;
                    }
                case 2:
                    {
                        PondSizing.Deserialize(reader);
                        PondDetailing.Deserialize(reader);
                        PipeDesign.Deserialize(reader);
                        return;
                    }
            }
        }
        #endregion

        #region Copy to/from
        public void CopyTo(BaseOSDProject_MSMA2_SimplifiedMethod target)
        {
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(BaseOSDProject_MSMA2_SimplifiedMethod source)
        {
            Copy.CopyObject(source, this);
        }
        #endregion

        #region event function
        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

    }
}
