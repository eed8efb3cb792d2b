/*
 * Ties together the stages of an OSD design: pre-development and post-development runoff, pond
 * sizing, pond detailing and pipe discharge design. The project creates one IDFCalculator, passes
 * it to both development stages, and owns the catchment area, station and progress state those
 * stages reach through their parent reference. Changing the catchment area pushes it into both
 * stages. Changing the station updates the calculator, refreshes pond sizing, and clears both
 * stages' coefficients and outputs. Serialization writes each stage in turn and then the project
 * fields, and reading branches on the stored version.
 */
using System;
using System.IO;
using System.ComponentModel;

using DALSARIO.Parameters;
using DALSARIO.Parameters.PondCAD;
using DALSARIO.PondCAD.Engine;

using DALSARIO.PondCAD.Engine.Converter;
using DALSARIO.PondCAD.Engine.IDF;
using DALSARIO.PondCAD.Engine.OSD;
using DALSARIO.Utilities.Interface;
using DALSARIO.Utilities;
using System.Linq.Expressions;

namespace DALSARIO.PondCAD.Project
{
    [Description("OSD MSMA 1")]
    public class BaseOSDProject : IOSDProject, IPMProject, INotifyPropertyChanged, IMESSerialize, IMESCopy<BaseOSDProject>
    {
        #region ------------- Properties -------------------------------

        public string Name { get; set; } = string.Empty;

        public bool GraphShowPoint { get; set; } = true;

        public string State { get; set; } = string.Empty;

        public string Location { get; set; } = string.Empty;

        public int[] checkedList { get; set; } = new int[0];

        /// <summary>
        /// Static and false, so every project's calculator is built with the same setting.
        /// </summary>
        private static bool _includeArealReductor = false;
        private double catchmentArea;
        private IDFCalculator idfCalc;

        public BaseOSDProject(ParaOSD osdParam)
        {
            Type = PondProject.BelowGround;
           

            // The single calculator instance is handed to both PreDev and PostDev, so
            // SetLocation's update of it reaches both stages.
            idfCalc = new IDFCalculator(_includeArealReductor);
            
            LocationIndex = -1;
            // Set before PreDev and PostDev exist, so the setter's null checks skip propagation
            // and the area is passed to their constructors instead. PreDev receives it as the
            // pervious area, with 0 impervious.
            CatchmentArea = 0.8;
            PreDev = new OSDPreDevelopment(this, idfCalc, 0, CatchmentArea);
            PostDev = new OSDPostDevelopment(this, idfCalc, CatchmentArea, 0);
            PondSizing = new PondSizingDevelopment(this, osdParam);
            PondDetailing = new PondDetailingDevelopment(this);

            PipeDesign = new PipeDischargeDesign(this);
          
            ProjectProgress = ProjectStateEnum.Initial;
        }

        public TcCalculationMethod PreDevTc { get; set; }
        #endregion

        #region --- Managナhods and Properties ---

        public bool IsLegacyProject { get { return true; } }

        #region --- Proceed to Calculation ---

        public bool CanProceedToCalculation
        {
            get { return true; }
        }

        public string ToolTip
        {
            get { return null; }
        }

        #endregion

        #region --- Retarding Factor (BEFORE MSMA 2) ---

        public double Tf
        {
            get
            {
                // Tf scales between Tc/3 and Tc by the ratio of permitted discharge to
                // post-development discharge. With Tc = 30, Qo = 2 and Qd = 1: (10 - 30) × 0.5 +
                // 30 = 20. Qd = Qo gives Tc/3, and Qd = 0 gives Tc.
                double T1 = PostDev.TimeOfConcentration / 3;
                double T2 = PostDev.TimeOfConcentration;
                double Qo = PostDev.Discharge;
                double Qd = PondSizing.PSD;
                return (T1 - T2) * (Qd / Qo) + T2;
            }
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

        #region ------------- Show Graph Selection ---------------------

        public bool GraphShowValue { get; set; }

        #endregion

        #region       Project Status and Progress 
        public ProjectStateEnum ProjectProgress { get; set; }

        #endregion

        #region ------------- Property Project Based Level -------------
        /// <summary>
        /// OSD Project Type, On-ground, or Underground
        /// </summary>
        public OSDGroundLevel Type { get; set; }
        #endregion

        #region ------------- Locations Selection ----------------------

        /// <summary>
        /// Set only inside this class, by SetLocation and deserialization; it stays -1 until a
        /// station is found.
        /// </summary>
        public int LocationIndex { get; private set; }

        #endregion

        #region ------------- Common OSD Parameters --------------------

        public double CatchmentArea {
            get { return catchmentArea; }
            set
            {
                // Only a real change propagates, so assigning the same area again keeps progress
                // and stage areas as they are. Pre-development is taken as fully pervious and
                // post-development as fully impervious: 1.2 gives PreDev 1.2 pervious and 0
                // impervious, and PostDev 1.2 impervious and 0 pervious.
                if (catchmentArea != value)
                {
                    catchmentArea = value;

                    if (PreDev != null)
                    {
                        PreDev.PerviousCatchmentArea = catchmentArea;
                        PreDev.ImperviousCatchmentArea = 0;
                    }
                    if (PostDev != null)
                    {
                        PostDev.ImperviousCatchmentArea = catchmentArea;
                        PostDev.PerviousCatchmentArea = 0;
                    }
                    ProjectProgress = ProjectStateEnum.Incomplete;
                }
            }
        }

        #endregion

        #region ---------- Inner Implementation ------------------------
        public OSDPreDevelopment PreDev { get; }

        public OSDPostDevelopment PostDev { get; }
        
        public PondSizingDevelopment PondSizing { get; }

        public PondDetailingDevelopment PondDetailing { get; }

        public PipeDischargeDesign PipeDesign { get; }
        #endregion


        public void ResetGraphSetting()
        {
            GraphShowValue = false;
            GraphShowPoint = true;
        }

        public void SetLocation(string state, string loc)
        {
            State = state;
            Location = loc;
            ProjectProgress = ProjectStateEnum.Incomplete;

            // The station-dependent lookups run only when both names are given.
            if (!string.IsNullOrEmpty(state) && !string.IsNullOrEmpty(Location))
            {
                FCDetail detail = FC4UrbanCentre.Instance.Find(state, Location);
                int index = FC4UrbanCentre.Instance.GetIndex(detail);
                LocationIndex = index;

                idfCalc.SetLocation(State,Location);

                PondSizing.updateIDFCalc();
            }

            // These resets run even when the names are empty, so any location change clears both
            // stages' coefficients and results.
            PreDev.ResetCoefficients();
            PostDev.ResetCoefficients();
            PreDev.ResetOutput();
            PostDev.ResetOutput();
        }

        #region --- Serialize / Deserialize ---

        public void Serialize(BinaryWriter writer)
        {
            int version = 3;
            writer.Write(version); 

            // Stages are written first and the project fields after them; DeserializeVer3 relies
            // on this order.
            PreDev.Serialize(writer);
            PostDev.Serialize(writer);
            PondSizing.Serialize(writer);
            PondDetailing.Serialize(writer);
            PipeDesign.Serialize(writer);
            writer.Write((int)Type.Type);
            writer.Write((int)ProjectProgress);
            writer.Write(State);
            writer.Write(Location);
            writer.Write(CatchmentArea);
        }

        /// <summary>
        /// Version 3 is the version 2 layout followed by the project-level fields. The location is
        /// applied last, after everything is loaded.
        /// </summary>
        void DeserializeVer3(BinaryReader reader)
        {
            DeserializeVer2(reader);
            Type.Type = (OSDType)reader.ReadInt32();
            ProjectProgress = (ProjectStateEnum)reader.ReadInt32();
            State = reader.ReadString();
            Location = reader.ReadString();
            // Assigned to the field, bypassing the setter, so the pervious and impervious areas
            // just loaded into PreDev and PostDev are not overwritten and progress is not reset.
            catchmentArea = reader.ReadDouble();

            // Unlike SetLocation, this does not reset the stages' coefficients and outputs, so the
            // loaded values survive.
            if (!string.IsNullOrEmpty(State) && !string.IsNullOrEmpty(Location))
            {
                FCDetail detail = FC4UrbanCentre.Instance.Find(State, Location);
                LocationIndex = FC4UrbanCentre.Instance.GetIndex(detail);
                idfCalc.SetLocation(State, Location);
                PondSizing.updateIDFCalc();
            }
        }

        void DeserializeVer2(BinaryReader reader)
        {
            PreDev.Deserialize(reader);
            PostDev.Deserialize(reader);
            PondSizing.Deserialize(reader);
            PondDetailing.Deserialize(reader);
            PipeDesign.Deserialize(reader);
        }

        public void Deserialize(BinaryReader reader)
        {
            var version = reader.ReadInt32();
            // Version 1 holds only pipe design data, and version 2 only the five stages. For any
            // other number, nothing further is read.
            switch (version)
            {
                case 1:
                    PipeDesign.Deserialize(reader);
                    break;
                case 2:
                    DeserializeVer2(reader);
                    break;
                case 3:
                    DeserializeVer3(reader);
                    break;
            }
        }
        #endregion

        #region ------------    Copy     ----------------
        public void CopyTo(BaseOSDProject target)
        {
            // CopyObject takes the source first and the target second, which is why the arguments
            // are swapped in CopyFrom.
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(BaseOSDProject source)
        {
            Copy.CopyObject(source, this);
        }

        #endregion
    }
}
