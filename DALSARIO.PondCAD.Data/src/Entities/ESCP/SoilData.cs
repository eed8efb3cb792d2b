/*
 * Holds one soil row's inputs for a phase condition: texture composition, soil texture, K, LS, C
 * and P factors, land use, runoff coefficient and Tc. K and LS can be typed in or set from
 * DefaultK and DefaultLS. SetDefaultK runs on a KMonitor notification and SetDefaultLS on any
 * change to the LSes collection, and each overwrites the current value. Fields are serialized in
 * one fixed order that Deserialize mirrors.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.Library.Serialization;
using DALSARIO.PondCAD.Data.Parameters.ESCP;
using System;

namespace DALSARIO.PondCAD.Data.Entities.ESCP
{
    public class SoilData : ObservableObject, IMESSerializable
    {
        public SoilData() : this(new PhaseCondition())
        {
        }


        public SoilData(PhaseCondition phaseCondition)
        {
            PhaseCondition = phaseCondition;
            LSes = new ObservableCollectionEx<LSFactorData>();
            // Collection changes become an LSMonitor notification, which OnMyPropertyChanged
            // answers by recomputing LS.
            LSes.CollectionChanged += LSCollectionChanged;
            
            
            // Both start non-null, so DefaultK can be computed right away.
            SoilTexture = new SoilTexture();
            Composition = new TextureComposition();
        }

        private void LSCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            RaisePropertyChanged("LSMonitor");
        }

        public bool IncludeInDesign
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public PhaseCondition PhaseCondition
        {
            get { return Get<PhaseCondition>(); }
            private set { Set(value); }
        }

        public TextureComposition Composition
        {
            get { return Get<TextureComposition>(); }
            internal set { Set(value); }
        }

        public double RunoffCoefficient
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        public double Tc
        {
            get { return Get<double>(); }
            set { Set(value); }
        }


        public SoilTexture SoilTexture
        {
            get { return Get<SoilTexture>(); }
            set { Set(value); }
        }

        public double DefaultK
        {
            // Computed on each read as (1e-4 × (12 − OM) × M^1.14 + 4.5 × (structure code − 3) + 8
            // × (permeability code − 2)) / 100. Example: the default composition gives OM 10 and M
            // 1800. With structure code 3 and permeability code 2 the last two terms vanish, and K
            // = 1e-4 × 2 × 1800^1.14 / 100 ≈ 1.03 / 100 ≈ 0.0103.
            get { return (Math.Pow(10, -4) * (12 - Composition.OM) * Math.Pow(Composition.M, 1.14) + 4.5 * (SoilTexture.SoilStructureCode - 3) + 8 * (SoilTexture.PermeabilityCode - 2)) / 100; }
        }

        public void SetDefaultK()
        {
            K = DefaultK;
        }

        protected override void OnMyPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);

            // The null checks guard DefaultK, which reads both objects. A KMonitor notification
            // overwrites K even if a value was typed in.
            if (args.PropertyName == "KMonitor" && Composition != null && SoilTexture != null)
                SetDefaultK();

            if (args.PropertyName == "LSMonitor")
                SetDefaultLS();
        }

        public ObservableCollectionEx<LSFactorData> LSes
        {
            get;
        }

        public void SetDefaultLS()
        {
            LS = DefaultLS;
        }

        public double DefaultLS
        {
            get
            {
                double sum1 = 0;
                double sum2 = 0;

                foreach (var lsData in LSes)
                {
                    sum1 += lsData.Value * lsData.HorizontalSlopeLength;
                    sum2 += lsData.HorizontalSlopeLength;
                }

                // A length-weighted mean of the row LS values. Example: Value 1.2 over length 50
                // and Value 0.8 over length 150 give (60 + 120) / 200 = 0.9. With no rows, or with
                // all lengths 0, both sums are 0 and double division gives NaN.
                return sum1 / sum2;
            }
        }

        /// <summary>
        /// Never holds a value. It exists as a name for OnMyPropertyChanged to react to, and its
        /// Delegator attributes list the four inputs of DefaultK.
        /// </summary>
        [Delegator("Composition", nameof(TextureComposition.OM))]
        [Delegator("Composition", nameof(TextureComposition.M))]
        [Delegator("SoilTexture", nameof(SoilTexture.SoilStructureCode))]
        [Delegator("SoilTexture", nameof(SoilTexture.PermeabilityCode))]
        private object KMonitor => null;

        /// <summary>
        /// Likewise only a name, raised by LSCollectionChanged.
        /// </summary>
        private object LSMonitor => null;

        public double K
        {
            get { return Get<double>(); }
            set { Set(value); }
        }


        public double LS
        {
            get { return Get<double>(); }
            set { Set(value); }
        }
        public double CFactor
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        public string LandUse
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public string SurfaceCondition
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public double PFactor
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        #region Implementation of IMESSerializable

        public uint Version
        {
            get
            {
                return 1;
            }
        }

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(Composition);
            writer.Write(SoilTexture);
            writer.Write(K);
            writer.Write(LSes);
            writer.Write(LS);
            writer.Write(CFactor);
            writer.Write(LandUse);
            writer.Write(SurfaceCondition);
            writer.Write(PFactor);
            writer.Write(RunoffCoefficient);
            writer.Write(Tc);
            writer.Write(PhaseCondition);
            writer.Write(IncludeInDesign);
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            // A null object read falls back to a fresh default, so both are non-null after
            // loading. The read order must match Serialize.
            Composition = reader.ReadObject<TextureComposition>() ?? new TextureComposition();
            SoilTexture = reader.ReadObject<SoilTexture>() ?? new SoilTexture();
            K = reader.ReadDouble();
            reader.ReadListIntoCollection(LSes);
            LS = reader.ReadDouble();
            CFactor = reader.ReadDouble();
            LandUse = reader.ReadString();
            SurfaceCondition = reader.ReadString();
            PFactor = reader.ReadDouble();
            RunoffCoefficient = reader.ReadDouble();
            Tc = reader.ReadDouble();
            PhaseCondition = reader.ReadObject<PhaseCondition>();
            IncludeInDesign = reader.ReadBoolean();
        }
        #endregion
    }
}
