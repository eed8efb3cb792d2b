/*
 * Holds one MSMA2 sediment-basin project: catchment area, state, location, basin type and three
 * calculation stages (requirement, sizing and outlet). Each stage is built with this project as
 * its parent, so they read shared values through it. SetLocation resolves the location index and
 * resets the outlet's IDF coefficients. Serialization writes the project header and then hands off
 * to the three stages in a fixed order.
 */
using DALSARIO.Parameters;
using DALSARIO.Parameters.PondCAD;
using DALSARIO.PondCAD.Engine;
using DALSARIO.PondCAD.Engine.IDF_MSMA2;
using DALSARIO.Utilities.Interface;
using System.ComponentModel;
using System.IO;

namespace DALSARIO.PondCAD.Project
{
    /// <summary>
    /// Calculation of dry or wet settling basin.
    /// </summary>

    [Description("Sed Basin MSMA 2")]
    public class SedBasinProject_MSMA2 : ISedBasinProject_MSMA2, IPMProject, INotifyPropertyChanged, IMESSerialize, IMESCopy<SedBasinProject_MSMA2>
    {
        private double catchmentArea = 10d;

        public string Name { get; set; } = string.Empty;
        public string State { get; set; } = string.Empty;
        public string Location { get; set; } = string.Empty;

        /// <summary>
        /// The stages are created first. LocationIndex then starts at -1, marking that no location
        /// has been resolved.
        /// </summary>
        public SedBasinProject_MSMA2(ParaSedBasin sedBasinParam, ParaIDF paraIDF)
        {
            this.Requirement = new BasinRequirement_MSMA2(this);
            this.Sizing = new BasinSizing_MSMA2(this);
            this.Outlet = new OutletDesign_MSMA2(this, sedBasinParam);
            ProjectProgress = (Parameters.ProjectStateEnum)(-999); //00 Initialised;
            LocationIndex = -1;

            ParaIDF = paraIDF;
        }

        public ParaIDF ParaIDF { get; }

        public bool IsLegacyProject => true;

        public string ToolTip => null;

        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public BasinRequirement_MSMA2 Requirement { get; }

        public BasinSizing_MSMA2 Sizing { get; }

        public OutletDesign_MSMA2 Outlet { get; }

        public int LocationIndex { get; set; }

        public ProjectStateEnum ProjectProgress { get; set; }

        public BasinType Type { get; set; }

        /// <summary>
        /// Only stores a changed value; PropertyChanged is not raised here.
        /// </summary>
        public double CatchAreaBasinRequirement
        {
            get { return catchmentArea; }
            set
            {
                if (catchmentArea != value)
                {
                    catchmentArea = value;
                }
            }
        }

        public bool CanProceedToCalculation => true;

        /// <summary>
        /// Moves progress back to Catchment. The index is updated only when both state and location
        /// are non-empty; otherwise the previous index stays. The outlet's IDF coefficients are
        /// reset in every case.
        /// </summary>
        public void SetLocation(string state, string loc)
        {
            State = state;
            Location = loc;

            ProjectProgress = ProjectStateEnum.Catchment;

            if (!string.IsNullOrEmpty(state) && !string.IsNullOrEmpty(Location))
            {
                FCDetail searchedResult = FC4UrbanCentre.Instance.Find(state, Location);
                int loc_index = FC4UrbanCentre.Instance.GetIndex(searchedResult);
                LocationIndex = loc_index;
            }
            Outlet.ResetIDFCoefficients();
        }

        /// <summary>
        /// A dry basin always uses the riser pipe; any other type uses it only when the outlet
        /// enables the wet outlet pipe.
        /// </summary>
        public bool IsRiserPipeEnabled => (Type == BasinType.Dry || Outlet.WetOutletPipeEnabled);


        #region IMESSerialize
        /// <summary>
        /// Version 2 header, followed by the requirement, sizing and outlet data in that order,
        /// which deserializeV01 must match.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            const int VER = 2;
            writer.Write(VER);

            writer.Write(LocationIndex);
            writer.Write(State);
            writer.Write(Location);
            writer.Write(CatchAreaBasinRequirement);
            Requirement.Serialize(writer);
            Sizing.Serialize(writer);
            Outlet.Serialize(writer);
        }
        private void deserializeV01(BinaryReader reader)
        {
            LocationIndex = reader.ReadInt32();
            State = reader.ReadString();
            Location = reader.ReadString();
            CatchAreaBasinRequirement = reader.ReadDouble();
            Requirement.Deserialize(reader);
            Sizing.Deserialize(reader);
            Outlet.Deserialize(reader);
        }

        /// <summary>
        /// Versions 1 and 2 share one layout; an unknown version reads nothing after the number,
        /// and only version 1 gets the coefficient correction.
        /// </summary>
        public void Deserialize(BinaryReader reader)
        {
            int version = reader.ReadInt32();
            switch (version)
            {
                case 1:
                case 2: deserializeV01(reader); break;
            }

            if (version == 1)
            {
                // correct IDF coefficients from FCDetail index.
                // note: this method will do nothing if the coefficient
                // is last loaded from user project.
                CorrectionUtils.CCFCorrection(Outlet.IDFCoefficient, OutletDesign_MSMA2.ari, LocationIndex);
            }
        }
        #endregion IMESSerialize

        #region IMESCopy
        public void CopyTo(SedBasinProject_MSMA2 target) => Utilities.Interface.Copy.CopyObject(this, target);
        public void CopyFrom(SedBasinProject_MSMA2 source) => Utilities.Interface.Copy.CopyObject(source, this);
        #endregion IMESCopy
    }
}
