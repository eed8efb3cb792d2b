/*
 * Gathers the inputs for one culvert design: upstream and downstream levels, culvert length and
 * channel width, the chosen inlet and loss coefficient sets, discharge and rainfall values. Data
 * owns two IDF tables and points IDFInfo at one of them according to DesignEdition, through its
 * property-change override. Deserialization handles the current layout and three older ones. The
 * older ones store only state and location for the IDF table and finish with a coefficient
 * correction.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.Parameters.PondCAD;
using DALSARIO.PondCAD.Engine.IDF_MSMA2;

namespace DALSARIO.PondCAD.Data.Entities.Culvert
{
    /// <summary>
    /// Culvert length, total channel width and velocity, stored in that order.
    /// </summary>
    public class CulvertData : ObservableObject, IMESSerializable
    {
        public double Length { get => Get<double>(); set => Set(value); }
        public double ChannelTotalWidth { get => Get<double>(); set => Set(value); }
        public double Velocity { get => Get<double>(); set => Set(value); }
        #region IMESSerializable
        public uint Version => 1;

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(Length);
            writer.Write(ChannelTotalWidth);
            writer.Write(Velocity);
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            Length = reader.ReadDouble();
            ChannelTotalWidth = reader.ReadDouble();
            Velocity = reader.ReadDouble();
        }
        #endregion

    }
    public class UpStream : ObservableObject, IMESSerializable
    {
        public double Level { get => Get<double>(); set => Set(value); }
        public double ProposedPavement { get => Get<double>(); set => Set(value); }
        public double FreeBoard { get => Get<double>(); set => Set(value); }
        /// <summary>
        /// Allowed headwater depth above the upstream level. For acceptable flood level 10.5,
        /// pavement 11.0, freeboard 0.3 and level 9.0: min(10.5, 10.7) − 9.0 = 1.5.
        /// </summary>
        public double Hwmax => System.Math.Min(AcceptableFloodLevel, ProposedPavement - FreeBoard) - Level;
        public double AcceptableFloodLevel { get => Get<double>(); set => Set(value); }

        public uint Version => 1;
        public void Serialize(IMESSerializer writer)
        {
            writer.Write(Level);
            writer.Write(ProposedPavement);
            writer.Write(FreeBoard);
            writer.Write(AcceptableFloodLevel);
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            Level = reader.ReadDouble();
            ProposedPavement = reader.ReadDouble();
            FreeBoard = reader.ReadDouble();
            AcceptableFloodLevel = reader.ReadDouble();
        }
    }

    public class Downstream : ObservableObject, IMESSerializable
    {
        public double Level { get => Get<double>(); set => Set(value); }
        public double TailWaterLevel { get => Get<double>(); set => Set(value); }
        /// <summary>
        /// Tailwater depth above the downstream level. It is negative when the tailwater level is
        /// below that level.
        /// </summary>
        public double TW => TailWaterLevel - Level;

        public uint Version => 1;
        public void Serialize(IMESSerializer writer)
        {
            writer.Write(Level);
            writer.Write(TailWaterLevel);
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            Level = reader.ReadDouble();
            TailWaterLevel = reader.ReadDouble();
        }
    }

    public class Data : ObservableObject, IMESSerializable
    {
        public Data()
        {
            this.Upstream = new UpStream();
            this.Downstream = new Downstream();
            this.CulvertData = new CulvertData();
            // Both IDF tables are created once and never replaced. IDFInfo refers to one of them,
            // so edits made through IDFInfo change that instance.
            this.MSMA1 = new IDFMSMA1();
            this.MSMA2 = new IDFMSMA2();
            this.SelectedInletType = new InletType();
            this.SelectedLostCoefficients = new LostCoefficients();
            this.DesignEdition = MSMA._2nd_Edition;
            // Raises the change explicitly so the override below assigns IDFInfo. IDFInfo has no
            // other assignment, and Serialize, SetIDFLocation and IDFCoefficientCorrection all
            // dereference it.
            this.RaisePropertyChanged(nameof(DesignEdition));
        }

        public double DesignRainfallIntensity { get => Get<double>(); set => Set(value); }
        public double CatchmentAreaHactere { get => Get<double>(); set => Set(value); }
        public InletType SelectedInletType { get => Get<InletType>(); set => Set(value); }
        public LostCoefficients SelectedLostCoefficients { get => Get<LostCoefficients>(); set => Set(value); }
        public CulvertData CulvertData { get => Get<CulvertData>(); set => Set(value); }
        public UpStream Upstream { get => Get<UpStream>(); set => Set(value); }
        public Downstream Downstream { get => Get<Downstream>(); set => Set(value); }
        /// <summary>
        /// Fall over length. For example, (10.0 − 9.5) / 25 = 0.02. A zero length gives infinity,
        /// or NaN when the levels are equal.
        /// </summary>
        public double BarrelSlope => (((Upstream.Level - this.Downstream.Level) / this.CulvertData.Length));
        public MSMA DesignEdition { get => Get<MSMA>(); set => Set(value); }
        public double Discharge { get => Get<double>(); set => Set(value); }
        public double RunoffCoefficient { get => Get<double>(); set => Set(value); }
        protected override void OnMyPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            if (args.PropertyName == nameof(DesignEdition))
            {
                // Every edition except the first uses the MSMA2 table.
                this.IDFInfo = (DesignEdition != MSMA._1st_Edition) ? MSMA2 : MSMA1;
            }
            base.OnMyPropertyChanged(sender, args);
        }

        public IDFMSMA1 MSMA1 { get; }
        public IDFMSMA2 MSMA2 { get; }
        public IIDFInfo IDFInfo { get => Get<IIDFInfo>(); private set => Set(value); }

        public uint Version => 4;
        /// <summary>
        /// The version 4 layout. IDFInfo is written as whichever table is currently active.
        /// </summary>
        public void Serialize(IMESSerializer writer)
        {
            writer.Write(Upstream);
            writer.Write(Downstream);
            writer.Write(CulvertData);
            writer.Write(DesignEdition);
            writer.Write(SelectedInletType);
            writer.Write(Discharge);
            writer.Write(RunoffCoefficient);
            writer.Write(SelectedLostCoefficients);
            writer.Write(IDFInfo);
            writer.Write(DesignRainfallIntensity);
            writer.Write(CatchmentAreaHactere);
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            if (version <= 3)
            {
                DeserializeVer3OrLess(reader, version);
                return;
            }

            Upstream = reader.ReadObject<UpStream>();
            Downstream = reader.ReadObject<Downstream>();
            CulvertData = reader.ReadObject<CulvertData>();
            // DesignEdition is read before the IDF data, so the change handler has already
            // selected the matching table when it is filled.
            DesignEdition = reader.ReadEnum<MSMA>();
            SelectedInletType = reader.ReadObject<InletType>();
            Discharge = reader.ReadDouble();
            RunoffCoefficient = reader.ReadDouble();
            SelectedLostCoefficients = reader.ReadObject<LostCoefficients>();
            // Fills the existing table in place. This depends on IDFInfo already pointing at the
            // table for the edition just read.
            reader.ReadObject(this.IDFInfo);
            DesignRainfallIntensity = reader.ReadDouble();
            CatchmentAreaHactere = reader.ReadDouble();
            return;
        }

        private void DeserializeVer3OrLess(IMESDeserializer reader, uint version)
        {
            // The finally block applies the coefficient correction on the early returns for
            // versions 1 and 2, and also when reading throws.
            try
            {
                Upstream = reader.ReadObject<UpStream>();
                Downstream = reader.ReadObject<Downstream>();
                CulvertData = reader.ReadObject<CulvertData>();
                DesignEdition = reader.ReadEnum<MSMA>();
                SelectedInletType = reader.ReadObject<InletType>();
                Discharge = reader.ReadDouble();
                RunoffCoefficient = reader.ReadDouble();
                if (version == 1)
                    return;
                SelectedLostCoefficients = reader.ReadObject<LostCoefficients>();
                if (version == 2)
                    return;
                // Version 3 stored only the IDF state and location names, not the whole table.
                string state = reader.ReadString();
                string location = reader.ReadString();
                SetIDFLocation(state, location);
            }
            finally
            {
                IDFCoefficientCorrection();
            }
        }

        /// <summary>
        /// Sets the values on whichever table IDFInfo currently points to.
        /// </summary>
        public void SetIDFLocation(string state, string location)
        {
            this.IDFInfo.State = state;
            this.IDFInfo.Location = location;
        }

        public void IDFCoefficientCorrection()
        {
            // Skips the correction unless the 2nd edition is selected and the location index is
            // not -1.
            if (this.DesignEdition != MSMA._2nd_Edition || this.IDFInfo.LocationIndex == -1)
                return;
            // Copies the CCF for the current location and ARI from FC4UrbanCentre into MSMA2,
            // which is the active table under the 2nd edition.
            this.MSMA2.Coefficient.CCF = FC4UrbanCentre.Instance.List[this.IDFInfo.LocationIndex].coef[this.IDFInfo.ARI].CCF;
        }
    }
}
