/*
 * Acts as the master parameter set for the project, holding one object per PondCAD module and
 * saving or loading them all as one sequence. Serialize writes every section in a fixed order.
 * Deserialize reads the same order and uses the caller's version to stop before sections that
 * older files lack, leaving those at their current values. ProjectInfo also serves as General, and
 * the MSMA2 general parameters are built from it in the constructor.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.MiTS.Common.Data.Serialization;
using DALSARIO.Parameters;
using DALSARIO.Parameters.PondCAD;
using DALSARIO.PondCAD.Data.Compatibility;
using DALSARIO.PondCAD.Data.Parameters.Culvert;
using DALSARIO.PondCAD.Data.Parameters.ESCP;
using DALSARIO.PondCAD.Data.Parameters.Pump;
using DALSARIO.Utilities.Interface;
using Parameter.PondCAD;
using ParaReport = DALSARIO.Parameters.ParaReport;
using System.ComponentModel;

namespace DALSARIO.PondCAD.Data.Parameters
{
    public class Parameters : ObservableObject, IMasterParameter, IMESSerializable, INotifyPropertyChanged, IPondCADParam
    {
        /// <summary>
        /// Serialize always writes the newest layout, which is 8; Deserialize receives the version
        /// from its caller rather than reading it here.
        /// </summary>
        public uint Version => 8;

        public bool IsUpdating
        {
            get => Get<bool>(nameof(IsUpdating));
            set => Set(value, nameof(IsUpdating));
        }

        // Compatibility property
        public CompatibilityOptions Compatibility { get; set; } = new CompatibilityOptions();
        public TitleBlockInfo TitleBlock { get; set; } = new TitleBlockInfo();
        public ExportFormats ExportFormats { get; set; } = new ExportFormats();
        public TracingSettings TracingSetting { get; set; } = new TracingSettings();
        public BackupSettings Backup { get; set; } = new BackupSettings();
        public ProjectInfo ProjectInfo { get; set; } = new ProjectInfo();

        // PondCAD property
        public ParaIDF PondCADIDF { get; set; } = new ParaIDF();
        public ParaData PondCADData { get; set; } = new ParaData();
        public ParaOSD PondCADOSD { get; set; } = new ParaOSD();
        /// <summary>
        /// Unlike its neighbours it has no initializer; the constructor sets it because it needs
        /// General.
        /// </summary>
        public ParaGeneral_MSMA2 PondCADMSMA2General { get; set; }
        public ParaReport_MSMA2 PondCADMSMA2Report { get; set; } = new ParaReport_MSMA2();
        public ParaReport Report { get; set; } = new ParaReport();
        public ParaOSDDetailing PondCADOSDDetailing { get; set; } = new ParaOSDDetailing();
        public ParaPond PondCADPond { get; set; } = new ParaPond();
        public ParaPondDetailing PondCADPondDetailing { get; set; } = new ParaPondDetailing();
        public ParaPondWaterProfile PondCADPondWaterProfile { get; set; } = new ParaPondWaterProfile();
        public ParaPond_MSMA2 PondCADPond_MSMA2 { get; set; } = new ParaPond_MSMA2();
        public ParaRWH PondCADRWH { get; set; } = new ParaRWH();
        public ParaRWHDetailList PondCADRWHDetailList { get; set; } = new ParaRWHDetailList();
        public ParaSedBasin PondCADSedBasin { get; set; } = new ParaSedBasin();
        public ParaSedBasinDetailing PondCADSedBasinDetailing { get; set; } = new ParaSedBasinDetailing();
        public ColorLayers PondCADColorLayers { get; set; } = new ColorLayers();
        public TxtStylesCollection TxtStyles { get; set; } = new TxtStylesCollection();
        public ParaCulvert Culvert { get; set; } = new ParaCulvert();
        public ParaPump Pump { get; set; } = new ParaPump();
        public ParaESCP ESCP { get; set; } = new ParaESCP();

        /// <summary>
        /// Runs after the property initializers, so ProjectInfo already exists when General is
        /// passed here.
        /// </summary>
        public Parameters()
        {
            // Order is matter. General will later init from ProjectInfo
            PondCADMSMA2General = new ParaGeneral_MSMA2(General);
        }

        /// <summary>
        /// Sections carry no tags, so this order is the format: Deserialize must read them in the
        /// same sequence, and a section added here needs a matching read and version check there.
        /// </summary>
        public void Serialize(IMESSerializer writer)
        {
            writer.Write(ProjectInfo);
            PondCADIDF.Serialize(writer);
            PondCADOSD.Serialize(writer);
            PondCADMSMA2General.Serialize(writer);
            PondCADMSMA2Report.Serialize(writer);
            Report.Serialize(writer);
            PondCADOSDDetailing.Serialize(writer);
            PondCADPond.Serialize(writer);
            PondCADPondDetailing.Serialize(writer);
            PondCADPondWaterProfile.Serialize(writer);
            PondCADPond_MSMA2.Serialize(writer);
            PondCADRWH.Serialize(writer);
            PondCADRWHDetailList.Serialize(writer);
            PondCADSedBasin.Serialize(writer);
            PondCADSedBasinDetailing.Serialize(writer);
            PondCADColorLayers.Serialize(writer);
            writer.Write(TxtStyles);
            writer.Write(Culvert);
            writer.Write(ESCP);
            writer.Write(Backup);
            writer.Write(Pump);
            writer.Write(TracingSetting);
            writer.Write(ExportFormats);

            // Written last, and read only when the version passed to Deserialize is not 1 through
            // 7.
            LegacySerialization.Write(writer, PondCADData);
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            // Reads into the existing ProjectInfo instead of replacing it, so it stays the same
            // object that General returned when PondCADMSMA2General was built.
            reader.ReadObject(ProjectInfo);
            PondCADIDF.Deserialize(reader);
            PondCADOSD.Deserialize(reader);
            PondCADMSMA2General.Deserialize(reader);
            PondCADMSMA2Report.Deserialize(reader);
            Report.Deserialize(reader);
            PondCADOSDDetailing.Deserialize(reader);
            PondCADPond.Deserialize(reader);
            PondCADPondDetailing.Deserialize(reader);
            PondCADPondWaterProfile.Deserialize(reader);
            PondCADPond_MSMA2.Deserialize(reader);
            PondCADRWH.Deserialize(reader);
            PondCADRWHDetailList.Deserialize(reader);
            PondCADSedBasin.Deserialize(reader);
            PondCADSedBasinDetailing.Deserialize(reader);
            PondCADColorLayers.Deserialize(reader);
            // Each return compares for equality, so a version 1 file stops after the color layers.
            // A version 5 file reads TxtStyles, Culvert, ESCP and Backup and then stops, leaving
            // Pump, TracingSetting, ExportFormats and PondCADData at their current values.
            if (version == 1) return;

            // Assigns a new instance to the property, unlike the ReadObject calls that are handed
            // the existing ProjectInfo, TracingSetting and ExportFormats objects.
            TxtStyles = reader.ReadObject<TxtStylesCollection>();
            if (version == 2) return;

            Culvert = reader.ReadObject<ParaCulvert>();
            if (version == 3) return;

            ESCP = reader.ReadObject<ParaESCP>();
            if (version == 4) return;

            Backup = reader.ReadObject<BackupSettings>();
            if (version == 5) return;

            Pump = reader.ReadObject<ParaPump>();
            if (version == 6) return;

            // Both settings sit inside the same version gate, so a version 7 file holds both and
            // stops before PondCADData.
            reader.ReadObject(TracingSetting);
            reader.ReadObject(ExportFormats);
            if (version == 7) return;

            LegacySerialization.Read(reader, PondCADData);
        }


        public void UpdateLegacyTxtStyles()
        {
            ParametersConverter.ReverseConvert(Report, TxtStyles);
        }

        /// <summary>
        /// General is ProjectInfo itself, so anything read into or set on ProjectInfo is what
        /// General returns.
        /// </summary>
        public IParaGeneral General => ProjectInfo;
    }
}
