/*
 * Pump design modules. PumpDesignProject uses DesignData as its input and Result as its output.
 * PumpOSDDesignProject runs the base constructor and then swaps in DesignDataOSDChecking. Analysis
 * is allowed only once storage sizing succeeds and the pump configuration has reached the
 * ConfigureIL stage, and ToolTip explains why it is blocked. Saved data is Name, ProjectProgress
 * and DesignData, at version 3.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.Parameters;
using DALSARIO.PondCAD.Data.Entities.Pump;
using DALSARIO.PondCAD.Data.Entities.Storage;
using DALSARIO.PondCAD.Project;

namespace DALSARIO.PondCAD.Data
{
    [Description("OSD with pump")]
    public class PumpOSDDesignProject : PumpDesignProject
    {
        public PumpOSDDesignProject()
        {
            // This replaces the DesignData set by the base constructor, then raises the notice
            // again so listeners see the OSD checking data.
            DesignData = new DesignDataOSDChecking();
            RaisePropertyChanged(nameof(DesignData));
        }
    }

    [Description("Pump")]
    public class PumpDesignProject : ObservableObject, IPMProject, IMESSerializable
        {
            public string    Name { get; set; } = string.Empty;

            public bool      IsLegacyProject { get; } = false;

            public ProjectStateEnum ProjectProgress { get => Get<ProjectStateEnum>(); set => Set(value); }

            
    
        public PumpDesignProject()
            {
                DesignData = new DesignData();
                Result     = new DesignResult();
                RaisePropertyChanged(nameof(DesignData));
            }

        [Delegator(nameof(DesignData), nameof(StorageSizing), nameof(StorageSizing.ResultOK))]
        [Delegator(nameof(DesignData), nameof(PumpData), nameof(PumpDesignData.PumpStage))]
        public virtual bool CanProceedToCalculation
            => DesignData?.StorageSizing?.ResultOK == true &&
               DesignData.PumpData.PumpStage == PumpConfigStage.ConfigureIL;

        [Delegator(nameof(CanProceedToCalculation))]
        public virtual string ToolTip
        {
            get
            {
                var errMsg = "Make sure you complete everything, including pump configuration before you can click on Analysis";
                // Null means no tooltip once analysis is allowed.
                return CanProceedToCalculation ? null : errMsg;
            }
        }



            public IDesignData DesignData
            {
                get => Get<IDesignData>(); 
                protected set => Set(value);
            }

            public DesignResult Result { get => Get<DesignResult>(); set => Set(value); }

            public uint Version => 3;

            public void Serialize(IMESSerializer writer)
            {
                writer.Write(Name);

                writer.Write(ProjectProgress);
                // Result is not written, so a loaded module starts with the DesignResult from its
                // constructor.
                writer.Write(DesignData);
                     
            }

            public void Deserialize(IMESDeserializer reader, uint version)
            {
                Name = reader.ReadString();
                ProjectProgress = reader.ReadEnum<ProjectStateEnum>();

                // Version 1 data holds only name and progress, so DesignData keeps the object from
                // the constructor.
                if (version == 1)
                {
                    return;
                }

                if (version == 2)
                {
                    // Version 2 data always holds the concrete DesignData type.
                    var v2      = reader.ReadObject<DesignData>();
                    DesignData  = v2;
                }
                else
                {
                    // Version 3 is read as IDesignData, not as one concrete class.
                    DesignData = reader.ReadObject<IDesignData>();
                }
            }
    }
}
