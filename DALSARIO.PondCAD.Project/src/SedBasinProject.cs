using System.ComponentModel;
using System.IO;
using DALSARIO.Parameters;
using DALSARIO.Parameters.PondCAD;
using DALSARIO.PondCAD.Engine;
using DALSARIO.PondCAD.Engine.IDF;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.PondCAD.Project
{
    /// <summary>
    /// MSMA 1 dry or wet sediment basin: requirement, sizing and outlet sections under one location.
    /// The MSMA 1 counterpart of SedBasinProject_MSMA2; its IDF coefficients come from the MSMA 1
    /// urban-centre table.
    /// </summary>
    [Description("Sed Basin MSMA 1")]
    public class SedBasinProject : ISedBasinProject, IPMProject, INotifyPropertyChanged, IMESSerialize
    {
        public SedBasinProject(ParaSedBasin sedBasinParam)
        {
            Requirement = new BasinRequirement();
            Sizing = new BasinSizing(this);
            Outlet = new OutletDesign(this, sedBasinParam);
            // Created but not yet calculated, as in the MSMA 2 project.
            ProjectProgress = ProjectStateEnum.Initial;
            LocationIndex = -1;
        }

        public string Name { get; set; } = string.Empty;
        public string State { get; set; } = string.Empty;
        public string Location { get; set; } = string.Empty;
        public int LocationIndex { get; set; }
        public ProjectStateEnum ProjectProgress { get; set; }
        public BasinType Type { get; set; }
        public double CatchAreaBasinRequirement { get; set; } = 10d;

        public BasinRequirement Requirement { get; }
        public BasinSizing Sizing { get; }
        public OutletDesign Outlet { get; }

        public bool CanProceedToCalculation => true;
        public bool IsLegacyProject => true;
        public string ToolTip => null;

        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Finds the location in the MSMA 1 table (an empty state or location keeps the old index)
        /// and resets the outlet's IDF coefficients to that location's.
        /// </summary>
        public void SetLocation(string state, string loc)
        {
            State = state;
            Location = loc;
            ProjectProgress = ProjectStateEnum.Catchment;
            if (!string.IsNullOrEmpty(state) && !string.IsNullOrEmpty(loc))
            {
                LocationIndex = FC4UrbanCentre.Instance.GetIndex(FC4UrbanCentre.Instance.Find(state, loc));
            }
            Outlet.ResetCoefficients();
        }

        public void Serialize(BinaryWriter writer)
        {
            writer.Write(1);
            writer.Write(LocationIndex);
            writer.Write(State);
            writer.Write(Location);
            writer.Write(CatchAreaBasinRequirement);
            Requirement.Serialize(writer);
            Sizing.Serialize(writer);
            Outlet.Serialize(writer);
        }

        public void Deserialize(BinaryReader reader)
        {
            reader.ReadInt32();
            LocationIndex = reader.ReadInt32();
            State = reader.ReadString();
            Location = reader.ReadString();
            CatchAreaBasinRequirement = reader.ReadDouble();
            Requirement.Deserialize(reader);
            Sizing.Deserialize(reader);
            Outlet.Deserialize(reader);
        }
    }
}
