/*
 * MSMA2 IDF input: a collection of FittCoeffPair2 records whose Coeffs2 values come from the MSMA2
 * urban-centre table entry at LocationIndex. Changing the location copies all five coefficients,
 * CCF included, into every record from the table. AddARIEvents adds a record already filled from
 * the table. Only the record list is serialized.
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
    public class IDFDataMSMA2 : IDFData, IMESSerializable
    {
        private PondCAD.Engine.IDF_MSMA2.FCDetail FCDetail => PondCAD.Engine.IDF_MSMA2.FC4UrbanCentre.Instance.List[LocationIndex];

        /// <summary>
        /// Read from the table entry each time, so it follows LocationIndex.
        /// </summary>
        public override GMap.NET.PointLatLng GpsLocation => FCDetail.GpsLocation;

        public IDFDataMSMA2()
        {
            FittingCoefficients = new ObservableCollectionEx<FittCoeffPair2>();
            RaisePropertyChanged(nameof(FittingCoefficients));
            // Runs over an empty collection, so it does nothing at construction.
            ComputeFittingCoefficient();
        }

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

        public ObservableCollectionEx<FittCoeffPair2> FittingCoefficients { get; }

        [ObservableObject.Delegator(nameof(FittingCoefficients), "**items**", "")]
        // Anything from FittingCoefficients can trigger this
        public override object DataMonitor => null;

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);

            // Unlike the first format, there is no deserialization guard here.
            if (args.PropertyName == nameof(LocationIndex))
            {
                ComputeFittingCoefficient();
            }
        }

        public override void AddARIEvents(string eventName, ARIValues ari)
        {
            FittingCoefficients.Add(new FittCoeffPair2(eventName, ari, CoeffConverter.Coefficient(FCDetail, ari)));
        }

        public override void ComputeFittingCoefficient()
        {
            foreach (var item in FittingCoefficients)
            {
                item.FittingCoefficient.CopyFrom(FCDetail.coef[item.ARI]);
            }
        }

        uint IMESSerializable.Version => 2;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(FittingCoefficients);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            // Layout 1 holds one shared Coeffs2 ahead of the list, and its values are copied into
            // every record. CopyFrom copies values, so records do not share one object.
            if (version == 1)
            {
                var defaultCoeffs = reader.ReadObject<Coeffs2>();
                reader.ReadListIntoCollection(FittingCoefficients);
                foreach (var item in FittingCoefficients)
                {
                    item.FittingCoefficient.CopyFrom(defaultCoeffs);
                }
                return;
            }

            // Later layouts keep each record's own coefficients.
            reader.ReadListIntoCollection(FittingCoefficients);
        }
    }
}
