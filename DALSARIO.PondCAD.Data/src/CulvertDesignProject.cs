/*
 * Holds one culvert design module: its input data, settings, chosen box or pipe culvert, channel
 * count, result and progress. The properties backed by Get/Set live in the ObservableObject base
 * store, so setting them goes through the base class. The constructor fills DesignData with a
 * complete default set of design inputs, so a new module can be calculated straight away.
 * Serialize and Deserialize must keep the same field order. Neither ProjectProgress nor Result is
 * saved, so a reloaded module keeps the values its constructor gave it.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.Parameters;
using DALSARIO.Parameters.PondCAD;
using DALSARIO.PondCAD.Data.Entities.Culvert;
using DALSARIO.PondCAD.Project;

namespace DALSARIO.PondCAD.Data
{
    [Description("Culvert Design")]
    public class CulvertDesignProject : ObservableObject, IPMProject, IMESSerializable
    {
        public CulvertDesignProject()
        {
            // DesignData has a private setter, so this is the only place the instance is replaced;
            // Deserialize later fills this same object.
            this.DesignData = new Entities.Culvert.Data();
            DesignData.DesignEdition = MSMA._2nd_Edition;
            DesignData.Discharge = 4.8;
            DesignData.CulvertData.Length = 36;
            DesignData.CulvertData.ChannelTotalWidth = 2.5;
            DesignData.CulvertData.Velocity = 2;
            DesignData.Upstream.AcceptableFloodLevel = 59.73;
            DesignData.Upstream.FreeBoard = 0.3;
            DesignData.Upstream.Level = 57.98;
            DesignData.Upstream.ProposedPavement = 60.48;

            DesignData.Downstream.Level = 57.5;
            DesignData.Downstream.TailWaterLevel = 58.3;

            // The result starts with GoverningEnd.Unkown until a calculation replaces it.
            this.Result = new DesignResult(GoverningEnd.Unkown);

            this.nChannel = 1;
        }

        public bool IsLegacyProject { get; } = false;

        public CalcSettings CalculationSettings
        {
            get => Get<CalcSettings>();
            set => Set(value);
        }

        public ApplicableCulvertType CulvertType
        {
            get => Get<ApplicableCulvertType>();
            set => Set(value);
        }


        public int nChannel
        {
            get => Get<int>();
            set => Set(value);
        }

        public string ToolTip { get; }

        public BoxCulvert SelectedBoxCulvert
        {
            get => Get<BoxCulvert>();
            set => Set(value);
        }
        public PipeCulvert SelectedPipeCulvert
        {
            get => Get<PipeCulvert>();
            set => Set(value);
        }

        public DesignResult Result
        {
            get => Get<DesignResult>();
            set => Set(value);
        }

        public Entities.Culvert.Data DesignData
        {
            get => Get<Entities.Culvert.Data>();
            private set => Set(value);
        }

        public string Name { get; set; }

        public ProjectStateEnum ProjectProgress
        {
            get => Get<ProjectStateEnum>();
            set => Set(value);
        }

        /// <summary>
        /// Always true, so this module never blocks the calculation step.
        /// </summary>
        public bool CanProceedToCalculation { get => true; }

        public uint Version => 1;


        /// <summary>
        /// The write order here is the read order Deserialize expects: name, data, settings,
        /// culvert type, box, pipe, channel count.
        /// </summary>
        public void Serialize(IMESSerializer writer)
        {
            writer.Write(Name);
            writer.Write(this.DesignData);
            writer.Write(this.CalculationSettings);
            writer.Write(this.CulvertType);
            writer.Write(SelectedBoxCulvert);
            writer.Write(SelectedPipeCulvert);
            writer.Write(nChannel);
        }
        public void Deserialize(IMESDeserializer reader, uint version)
        {
            Name = reader.ReadString();
            // This passes the existing DesignData object instead of assigning a returned one,
            // which fits its private setter.
            reader.ReadObject(DesignData);
            CalculationSettings = reader.ReadEnum<CalcSettings>();
            CulvertType = reader.ReadEnum<ApplicableCulvertType>();
            SelectedBoxCulvert = reader.ReadObject<BoxCulvert>();
            SelectedPipeCulvert = reader.ReadObject<PipeCulvert>();
            // This is read last because nChannel is written last.
            nChannel = reader.ReadInt32();
        }

    }
}
