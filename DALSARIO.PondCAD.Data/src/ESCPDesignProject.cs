/*
 * Holds an ESCP design project: a name, a progress state kept through the base observable class,
 * and one design data object made at construction. Saving writes these three values through the
 * project serializer, and loading reads them back in that order.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.Parameters;
using DALSARIO.PondCAD.Data.Entities.ESCP;
using DALSARIO.PondCAD.Project;

namespace DALSARIO.PondCAD.Data
{
    [Description("ESCP")]
    public class ESCPDesignProject : ObservableObject, IPMProject, IMESSerializable
    {
        public bool IsLegacyProject { get; } = false;

        /// <summary>
        /// Unlike ProjectProgress, this auto-property raises no change notice when set. Whatever
        /// object it holds when Deserialize runs is the one that gets filled.
        /// </summary>
        public Entities.ESCP.Data DesignData { get; set; }

        public ESCPDesignProject()
        {
            DesignData = new Entities.ESCP.Data();
        }

        public string Name { get; set; }

        public ProjectStateEnum ProjectProgress { get => Get<ProjectStateEnum>() ; set => Set(value); }

        public bool CanProceedToCalculation => true;

        public string ToolTip { get; } = null;

        /// <summary>
        /// Deserialize receives the version but reads the same layout whatever its value.
        /// </summary>
        public uint Version => 1;

        /// <summary>
        /// Same order as Deserialize: name, progress, design data. Changing it breaks existing
        /// files.
        /// </summary>
        public void Serialize(IMESSerializer writer)
        {
            writer.Write(Name);
            writer.Write(ProjectProgress);
            writer.Write(DesignData);
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        { 
            Name = reader.ReadString();
            ProjectProgress = reader.ReadEnum<ProjectStateEnum>();
            // Reads into the DesignData object made by the constructor rather than replacing it.
            reader.ReadObject(DesignData);
        }
    }
}
