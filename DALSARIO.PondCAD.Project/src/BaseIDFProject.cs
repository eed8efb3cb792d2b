/*
 * Holds the inputs of a rainfall project: storm duration, ARI, rainfall depth, an Fd value and a
 * station picked by state and location name. Setting the duration or ARI, or choosing a location,
 * marks the project Incomplete. Rainfall depth and Fd each keep a user value beside an original
 * value, and a flag chooses which one the getter returns. SetLocation turns the two names into an
 * index in the FC4UrbanCentre station list. Deserialize reads fields in the order Serialize writes
 * them and then applies the location again.
 */
using System;
using System.IO;
using System.Linq.Expressions;
using System.ComponentModel;
using DALSARIO.Parameters;
using DALSARIO.PondCAD.Engine;
using DALSARIO.PondCAD.Engine.IDF;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.PondCAD.Project
{
    [Description("IDF MSMA 1")]
    public class BaseIDFProject : IIDFProject, IPMProject, INotifyPropertyChanged, IMESSerialize, IMESCopy<BaseIDFProject>
    {
        #region ------------- Properties -------------------------------

        public bool IsLegacyProject { get { return true; } }

        public string Name { get; set; } = string.Empty;

        public BaseIDFProject()
        {
            ProjectProgress = ProjectStateEnum.Initial;

            State = Location = string.Empty;
            // -1 means no station has been resolved yet. SetLocation replaces it only when both
            // names are non-empty.
            LocationIndex = -1;
        }

        #region --- Proceed to Calculation ---

        /// <summary>
        /// This is always true, so this project never blocks the calculation step and ToolTip has
        /// no message to give.
        /// </summary>
        public bool CanProceedToCalculation
        {
            get { return true; }
        }

        public string ToolTip
        {
            get { return null; }
        }

        #endregion

        #endregion

        #region ------------- Notify Change of Properties --------------

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region ------------- Implements as IIDFProject ----------------

        public ProjectStateEnum ProjectProgress { get; set; }
        
        double stormDuration = 30;

        public double StormDuration
        {
            get { return stormDuration; }
            set
            {
                // The stored value is the result of RoundToFive.Round with 5 and 1000, so reading
                // StormDuration back can give a different number than the one assigned.
                double newDuration = RoundToFive.Round(value, 5, 1000);
                stormDuration = newDuration;
                ProjectProgress = ProjectStateEnum.Incomplete;
            }
        }

        ARIValues ari = ARIValues.TenYears;

        public ARIValues ARI
        {
            get { return ari; }
            set { ari = value; ProjectProgress = ProjectStateEnum.Incomplete; }
        }


        double rainfallDepth = 100;
        public double RainfallDepth
        {
            // Returns the user's value only while CustomRainfallDepth is set. For example, after
            // OriginalRainfallDepth = 120 it returns 120; after a later RainfallDepth = 90 it
            // returns 90 while OriginalRainfallDepth stays 120.
            get { return CustomRainfallDepth ? rainfallDepth : OriginalRainfallDepth; }
            set { rainfallDepth = value; CustomRainfallDepth = true; }
        }

        double oriRainfallDepth = 100;
        public double OriginalRainfallDepth
        {
            get { return oriRainfallDepth; }
            // Assigning an original value clears the custom flag, so a new lookup value takes
            // effect again over any earlier user entry.
            set { oriRainfallDepth = value; CustomRainfallDepth = false; }
        }

        public bool CustomRainfallDepth
        {
            get;
            set;
        }

        double fd = 0;
        public double Fd
        {
            // Same scheme as RainfallDepth: CustomFD picks fd, otherwise OriginalFd is returned.
            get { return CustomFD ? fd : OriginalFd; }
            set { fd = value; CustomFD = true; }
        }
        public double OriginalFd { get; set; }
        public bool CustomFD { get; set; }

        #endregion

        #region --------------- Location Selection ---------------------

        /// <summary>
        /// Locations' state
        /// </summary>
        public string State { get; set; }

        /// <summary>
        /// Select a hydrologic station
        /// </summary>
        public string Location { get; set; }


        public int LocationIndex { get; set; }


        public void SetLocation(string state, string loc)
        {
            State = state;
            Location = loc;
            ProjectProgress = ProjectStateEnum.Incomplete;

            // If either name is empty, no lookup happens and LocationIndex keeps whatever value it
            // had.
            if (!string.IsNullOrEmpty(state) && !string.IsNullOrEmpty(loc))
            {
                FCDetail detail = FC4UrbanCentre.Instance.Find(state, loc);
                int index = FC4UrbanCentre.Instance.GetIndex(detail);
               
                LocationIndex = index;
            }
        }
        #endregion


        /// <summary>
        /// Restores the defaults: 30 for duration, 100 for both rainfall depths, ten-year ARI, fd
        /// zero and no location. The custom flags and OriginalFd are left as they are, so
        /// RainfallDepth still follows CustomRainfallDepth.
        /// </summary>
        public void Reset()
        {
            fd = stormDuration = 0;
            stormDuration = 30;
            rainfallDepth = oriRainfallDepth = 100;
            ari = ARIValues.TenYears;

            State = Location = string.Empty;
            LocationIndex = -1;

            ProjectProgress = ProjectStateEnum.Incomplete;
        }

        #region --- Serialize / Deserialize ---

        /// <summary>
        /// The field order here is the file layout and must match Deserialize. RainfallDepth is
        /// written through its getter, so the effective value (custom or original) goes into the
        /// custom slot, while fd is written raw.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            int version = 1;
            writer.Write(version);           

            writer.Write(StormDuration);
            writer.Write((int)ProjectProgress);
            writer.Write((int)ari);

            writer.Write(State);
            writer.Write(Location);
            writer.Write(RainfallDepth);
            writer.Write(OriginalRainfallDepth);
            writer.Write(CustomRainfallDepth);
            writer.Write(fd);
            writer.Write(CustomFD);
            writer.Write(OriginalFd);
        }

        public void Deserialize(BinaryReader reader)
        {
            var version = reader.ReadInt32();

            // The StormDuration setter rounds the value again and marks the project Incomplete.
            StormDuration = reader.ReadDouble();
            ProjectProgress = (ProjectStateEnum)reader.ReadInt32();
            ari = (ARIValues)reader.ReadInt32();
          
            State = reader.ReadString();
            Location = reader.ReadString();
            // Order matters here. RainfallDepth sets the custom flag and OriginalRainfallDepth
            // clears it; only the flag read next decides the final state.
            RainfallDepth = reader.ReadDouble();
            OriginalRainfallDepth = reader.ReadDouble();
            CustomRainfallDepth = reader.ReadBoolean();
            
            // fd is assigned to the field, so CustomFD is not touched until it is read from the
            // stream.
            fd = reader.ReadDouble();
            CustomFD = reader.ReadBoolean();
            OriginalFd = reader.ReadDouble();

            // SetLocation recomputes LocationIndex from the names, since no index is stored. It
            // also sets ProjectProgress to Incomplete, replacing the progress value read above.
            SetLocation(State, Location);

        }

        #endregion

        #region ------------    Copy     ----------------
        public void CopyTo(BaseIDFProject target)
        {
            Copy.CopyTo(this, target);
        }

        public void CopyFrom(BaseIDFProject source)
        {
            Copy.CopyFrom(this, source);
        }
        #endregion
    }
}
