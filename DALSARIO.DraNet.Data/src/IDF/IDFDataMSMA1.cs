/*
 * First-format IDF input: per-event Coeffs records plus Fd settings, TwoP24h and catchment area,
 * tied to the urban-centre table entry selected by LocationIndex. Changing the location refreshes
 * TwoP24h and every record's coefficients from the table. Changing an item's ARI or
 * UseCustomCoefficient does the same, unless a deserialization is in progress. The
 * _isDeserializing flag keeps those handlers from overwriting values while they are read back from
 * a stream.
 */
using GMap.NET;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.Library.Serialization;
using DALSARIO.PondCAD.Engine;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace DALSARIO.DraNet.Data.IDF
{
    public class IDFDataMSMA1 : IDFData, IMESSerializable
    {
        /// <summary>
        /// True only inside Deserialize, so property changes raised while reading do not trigger
        /// table lookups.
        /// </summary>
        private bool _isDeserializing;

        public IDFDataMSMA1()
        {
            FittingCoefficients = new ObservableCollectionEx<FitCoeffPair>();
            RaisePropertyChanged(nameof(FittingCoefficients));
            // With the collection still empty, this only sets TwoP24h from the table entry at
            // index 0.
            UpdateIDFCoefficients();
        }

        public bool UseCustomCoefficient { get => Get<bool>(); set => Set(value); }

        public override IEnumerable<ARIValues> DefinedARI
        {
            get
            {
                foreach (var item in FittingCoefficients)
                {
                    yield return item.ARI;
                }
            }
        }

        [ObservableObject.Delegator(nameof(FittingCoefficients), "**items**", "")]
        // Anything from FittingCoefficients can trigger this
        public override object DataMonitor => null;

        /// <summary>
        /// Looked up on every access, so it always follows the current LocationIndex.
        /// </summary>
        private PondCAD.Engine.IDF.FCDetail FCDetail => PondCAD.Engine.IDF.FC4UrbanCentre.Instance.List[LocationIndex];

        public override GMap.NET.PointLatLng GpsLocation => PondCAD.Engine.IDF.MapLocator.GetCityMap()[FCDetail.Location].GpsLocation;

        /// <summary>
        /// Raised when the ARI of any record in FittingCoefficients changes; OnMyPropertyChanged
        /// uses it to recompute coefficients.
        /// </summary>
        [ObservableObject.Delegator(nameof(FittingCoefficients), "**items**", nameof(FitCoeffPair.ARI))]
        // Anything from ARI can trigger this, as long as the ARI comes from FittingCoefficients
        private object ARIMonitor => null;

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);

            // LocationIndex is not guarded by _isDeserializing, so a location change always
            // reloads TwoP24h and all coefficients.
            if (args.PropertyName == nameof(LocationIndex) ||
                (args.PropertyName == nameof(UseCustomCoefficient) && !_isDeserializing))
            {
                UpdateIDFCoefficients();
            }

            if (args.PropertyName == nameof(ARIMonitor) && !_isDeserializing)
            {
                ComputeFittingCoefficient();
            }
        }

        public bool UseUniformFd { get => Get<bool>(); set => Set(value); }
        public double TwoP24h { get => Get<double>(); set => Set(value); }

        private void UpdateIDFCoefficients()
        {
            ComputeTwoP24h();
            ComputeFittingCoefficient();
        }

        public override void AddARIEvents(string eventName, ARIValues ari)
        {
            FittingCoefficients.Add(new FitCoeffPair(eventName, ari, CoeffConverter.Coefficient(FCDetail, ari)));
        }

        private void ComputeTwoP24h()
        {
            TwoP24h = FCDetail.Value2P24H;
        }

        /// <summary>
        /// Overwrites a to d of every record from the table entry for its ARI, whatever
        /// UseCustomCoefficient holds.
        /// </summary>
        public override void ComputeFittingCoefficient()
        {
            foreach (var item in FittingCoefficients)
            {
                item.FittingCoefficient.a = FCDetail.Coefficients[item.ARI].a;
                item.FittingCoefficient.b = FCDetail.Coefficients[item.ARI].b;
                item.FittingCoefficient.c = FCDetail.Coefficients[item.ARI].c;
                item.FittingCoefficient.d = FCDetail.Coefficients[item.ARI].d;
            }
        }

        public double UniformFd { get => Get<double>(); set => Set(value); }
        public double CatchmentArea { get => Get<double>(); set => Set(value); }

        public ObservableCollectionEx<FitCoeffPair> FittingCoefficients { get; }

        uint IMESSerializable.Version => 2;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(UseUniformFd);

            writer.Write(TwoP24h);
            writer.Write(UniformFd);
            writer.Write(CatchmentArea);

            writer.Write(FittingCoefficients);
            writer.Write(UseCustomCoefficient);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            _isDeserializing = true;

            // Values must be read in the same order Serialize writes them.
            UseUniformFd = reader.ReadBoolean();

            TwoP24h = reader.ReadDouble();
            UniformFd = reader.ReadDouble();
            CatchmentArea = reader.ReadDouble();

            reader.ReadListIntoCollection(FittingCoefficients);

            // Layout 1 has no UseCustomCoefficient. The flag is cleared on this path too, so later
            // edits still trigger refreshes.
            if (version == 1) { _isDeserializing = false; return; }
            UseCustomCoefficient = reader.ReadBoolean();

            _isDeserializing = false;
        }
    }
}
