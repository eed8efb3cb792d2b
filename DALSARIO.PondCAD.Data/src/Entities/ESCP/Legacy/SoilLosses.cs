/*
 * Keeps old soil-loss data readable. SoilLosses holds the rainfall factor R and one
 * SoilLossZoneData per site condition, and each SoilLossZoneData holds one SoilLossData per zone.
 * A SoilLossData computes soil loss A as R times K, LS, CFactor and PFactor, reading R from its
 * Parent. Changes to texture inputs reset K to a computed default through the KMonitor
 * notification, and changes to the LSes collection reset LS through the LSMonitor notification.
 * Each type saves and reads its fields in a fixed order.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.Library.Serialization;
using DALSARIO.PondCAD.Data.Parameters.ESCP;
using System;

namespace DALSARIO.PondCAD.Data.Entities.ESCP.Legacy
{
    [Obsolete("Maintain only for deserialization purpose")]
    public class SoilLossZoneData : ObservableObject, IMESSerializable
    {
        public string SiteCondition
        {
            get { return base.Get<string>(); }
            set { base.Set(value); }
        }

        public ObservableCollectionEx<SoilLossData> Zones { get; }

        /// <summary>
        /// Chains to the other constructor with an empty site condition.
        /// </summary>
        public SoilLossZoneData() : this(string.Empty)
        {
        }

        public SoilLossZoneData(string siteCondition)
        {
            this.Zones = new ObservableCollectionEx<SoilLossData>();
            this.SiteCondition = siteCondition;
        }

        public uint Version
        {
            get { return 1; }
        }

        /// <summary>
        /// Zones is written before SiteCondition, and Deserialize reads them in the same order.
        /// </summary>
        public void Serialize(IMESSerializer writer)
        {
            writer.Write(this.Zones);
            writer.Write(this.SiteCondition);
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            reader.ReadListIntoCollection(this.Zones);
            this.SiteCondition = reader.ReadString();
        }
    }

    [Obsolete("Maintain only for deserialization purpose")]
    public class SoilLossData : ObservableObject, IMESSerializable
    {
        /// <summary>
        /// The setter is private, so only the two-argument constructor and Deserialize assign it;
        /// without it, A is 0.
        /// </summary>
        public SoilLosses Parent
        {
            get { return Get<SoilLosses>(); }
            private set { Set(value); }
        }

        public SoilLossData()
        {
            this.Composition = new TextureComposition();
            this.SoilTexture = new SoilTexture();
            this.LSes = new ObservableCollectionEx<LSFactorData>();
            // Every constructor must attach this handler, or LS would stop following changes to
            // LSes.
            this.LSes.CollectionChanged += LSCollectionChanged;
        }

        public SoilLossData(SoilLosses parent) : this(string.Empty, parent)
        {
        }

        public SoilLossData(string zoneName, SoilLosses parent)
        {
            this.Parent = parent;
            this.ZoneName = zoneName;
            this.Composition = new TextureComposition();
            this.SoilTexture = new SoilTexture();
            this.LSes = new ObservableCollectionEx<LSFactorData>();
            this.LSes.CollectionChanged += LSCollectionChanged;
        }

        private void LSCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            this.RaisePropertyChanged(nameof(LSMonitor));
        }

        public string ZoneName
        {
            get { return base.Get<string>(); }
            set { base.Set(value); }
        }

        public TextureComposition Composition
        {
            get { return base.Get<TextureComposition>(); }
            set { base.Set(value); }
        }

        public SoilTexture SoilTexture
        {
            get { return base.Get<SoilTexture>(); }
            set { base.Set(value); }
        }

        public double DefaultK
        {
            get
            {
                // With OM 2, M 1000, structure code 3 and permeability code 2: 1e-4 × 10 ×
                // 1000^1.14 ≈ 2.63, the code terms add 0, and dividing by 100 gives about 0.0263.
                return (Math.Pow(10, -4) * (12 - Composition.OM) * Math.Pow(Composition.M, 1.14)
                            + 4.5 * (SoilTexture.SoilStructureCode - 3)
                            + 8 * (SoilTexture.PermeabilityCode - 2))
                        / 100;
            }
        }

        public void SetDefaultK()
        {
            this.K = this.DefaultK;
        }

        /// <summary>
        /// The base handler runs first, then K or LS is overwritten with its default, replacing any
        /// value set by hand.
        /// </summary>
        protected override void OnMyPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);

            // The null checks keep DefaultK from reading a missing Composition or SoilTexture.
            if (args.PropertyName == nameof(KMonitor) && this.Composition != null && this.SoilTexture != null)
            {
                this.SetDefaultK();
            }

            if (args.PropertyName == nameof(LSMonitor))
            {
                this.SetDefaultLS();
            }
        }

        /// <summary>
        /// Always null; it exists only so that the Delegator attributes for OM, M, structure code
        /// and permeability code raise a change that OnMyPropertyChanged turns into SetDefaultK.
        /// </summary>
        [Delegator(nameof(Composition), nameof(TextureComposition.OM))]
        [Delegator(nameof(Composition), nameof(TextureComposition.M))]
        [Delegator(nameof(SoilTexture), nameof(SoilTexture.SoilStructureCode))]
        [Delegator(nameof(SoilTexture), nameof(SoilTexture.PermeabilityCode))]
        private object KMonitor
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Always null; it is raised only by LSCollectionChanged, and its change notification makes
        /// the handler call SetDefaultLS.
        /// </summary>
        private object LSMonitor
        {
            get
            {
                return null;
            }
        }

        public double K
        {
            get { return base.Get<double>(); }
            set { base.Set(value); }
        }

        [Delegator(nameof(Parent), nameof(SoilLosses.R))]
        [Delegator(nameof(Entities.ESCP.Legacy.SoilLossData.K))]
        [Delegator(nameof(Entities.ESCP.Legacy.SoilLossData.LS))]
        [Delegator(nameof(CFactor))]
        [Delegator(nameof(PFactor))]
        public double A
        {
            get
            {
                // For example R 20000, K 0.03, LS 1.5, CFactor 0.5 and PFactor 1 give 20000 × 0.03
                // × 1.5 × 0.5 × 1 = 450.
                if (Parent != null)
                {
                    return Parent.R * this.K * this.LS * this.CFactor * this.PFactor;
                }

                return 0d;
            }
        }

        public ObservableCollectionEx<LSFactorData> LSes { get; }

        public void SetDefaultLS()
        {
            this.LS = this.DefaultLS;
        }

        public double DefaultLS
        {
            get
            {
                // DefaultLS is a length-weighted average; for example, value 2 over 30 and value 1
                // over 10 gives (60 + 10) / 40 = 1.75. With no entries, both sums are 0 and the
                // double division gives NaN.
                double sumLSFactorLength = 0;
                double sumLength = 0;
                foreach (var lsFactor in this.LSes)
                {
                    sumLSFactorLength += lsFactor.Value * lsFactor.HorizontalSlopeLength;
                    sumLength += lsFactor.HorizontalSlopeLength;
                }

                return sumLSFactorLength / sumLength;
            }
        }

        public double LS
        {
            get { return base.Get<double>(); }
            set { base.Set(value); }
        }

        public double CFactor
        {
            get { return base.Get<double>(); }
            set { base.Set(value); }
        }

        public string LandUse
        {
            get { return base.Get<string>(); }
            set { base.Set(value); }
        }

        public string SurfaceCondition
        {
            get { return base.Get<string>(); }
            set { base.Set(value); }
        }

        public double PFactor
        {
            get { return base.Get<double>(); }
            set { base.Set(value); }
        }

        public uint Version
        {
            get { return 1; }
        }

        /// <summary>
        /// The order must match Deserialize, with Parent written last.
        /// </summary>
        public void Serialize(IMESSerializer writer)
        {
            writer.Write(this.ZoneName);
            writer.Write(this.Composition);
            writer.Write(this.SoilTexture);
            writer.Write(this.K);
            writer.Write(this.LSes);
            writer.Write(this.LS);
            writer.Write(this.CFactor);
            writer.Write(this.LandUse);
            writer.Write(this.SurfaceCondition);
            writer.Write(this.PFactor);
            writer.Write(this.Parent);
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            this.ZoneName = reader.ReadString();
            this.Composition = reader.ReadObject<TextureComposition>();
            this.SoilTexture = reader.ReadObject<SoilTexture>();
            // K is read after Composition and SoilTexture, so the saved K stays in place over any
            // default computed from them.
            this.K = reader.ReadDouble();
            // Filling LSes raises CollectionChanged and resets LS to its default; reading LS on
            // the next line restores the saved value.
            reader.ReadListIntoCollection(this.LSes);
            this.LS = reader.ReadDouble();
            this.CFactor = reader.ReadDouble();
            this.LandUse = reader.ReadString();
            this.SurfaceCondition = reader.ReadString();
            this.PFactor = reader.ReadDouble();
            this.Parent = reader.ReadObject<SoilLosses>();
        }
    }

    [Obsolete("Maintain only for deserialization purpose")]
    public class SoilLosses : ObservableObject, IMESSerializable
    {
        public ObservableCollectionEx<SoilLossZoneData> SoilLossConditions
        {
            get;
        }

        public double R
        {
            get { return base.Get<double>(); }
            set { base.Set(value); }
        }

        /// <summary>
        /// The three conditions are pre-added here; the Converter turns each distinct condition
        /// name into one phase.
        /// </summary>
        public SoilLosses()
        {
            R = 20000;
            this.SoilLossConditions = new ObservableCollectionEx<SoilLossZoneData>();
            this.SoilLossConditions.Add(new SoilLossZoneData(PhaseConditionStr.Existing));
            this.SoilLossConditions.Add(new SoilLossZoneData(PhaseConditionStr.EWControlled));
            this.SoilLossConditions.Add(new SoilLossZoneData(PhaseConditionStr.EWUncontrolled));
        }

        public uint Version
        {
            get { return 1; }
        }

        /// <summary>
        /// R is written before the conditions, and Deserialize reads them in the same order.
        /// </summary>
        public void Serialize(IMESSerializer writer)
        {
            writer.Write(this.R);
            writer.Write(this.SoilLossConditions);
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            this.R = reader.ReadDouble();
            // Reads into the collection created by the constructor, because SoilLossConditions has
            // no setter.
            reader.ReadListIntoCollection(this.SoilLossConditions);
        }
    }
}
