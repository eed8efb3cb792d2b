/*
 * Collects the catchments of a development area with its time of concentration and derives total
 * area, total C×A and the area-weighted coefficient from them. BuildRainfallOutput caches rainfall
 * intensity and peak flow per ARI from an IDF curve, at storm durations scaled from Tc.Time. Any
 * change to Tc.Time or to the catchments empties that cache again through DataMonitor.
 * RainfallOutputMonitor is raised when the cache is rebuilt or cleared, because the dictionary
 * itself raises nothing.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.Library.Serialization;
using DALSARIO.PondCAD.Data.Entities.IDF;
using DALSARIO.PondCAD.Engine;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.PondCAD.Data.Entities.Catchment
{
    public class DevelopmentAreaInfo : ObservableObject, IMESSerializable
    {
        /// <summary>
        /// Tc and the collections are built before LoadDefault, which needs Catchments to exist, so
        /// a new instance holds one default catchment.
        /// </summary>
        public DevelopmentAreaInfo()
        {
            var ofTime = new OverlandFlowTime();
            var dfTime = new DrainFlowTime();
            Tc = new TimeOfConcentration(ofTime, dfTime);

            Catchments = new ObservableCollectionEx<Catchment>();
            RaisePropertyChanged(nameof(Catchments));

            RainfallOutput = new Dictionary<ARIValues, List<StormDurationEvent>>();

            LoadDefault();
        }

        #region Data Monitoring

        /// <summary>
        /// DataMonitor carries no value. Its Delegator attributes tie it to Tc.Time and to the
        /// items of Catchments, so their changes surface as a change of DataMonitor.
        /// OnMyPropertyChanged turns that change into clearing the cached rainfall output.
        /// </summary>
        [Delegator(nameof(Tc), nameof(TimeOfConcentration.Time))]
        [Delegator(nameof(Catchments), "**items**")]
        [Delegator(nameof(Catchments), "**items**", "")]
        private object DataMonitor { get { return null; } }

        public void ClearRainfallOutput()
        {
            if (RainfallOutput == null) return;
            RainfallOutput.Clear();
            RaisePropertyChanged(nameof(RainfallOutputMonitor));
        }

        protected override void OnMyPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
            if (args.PropertyName == nameof(DataMonitor)) ClearRainfallOutput();
        }

        #endregion Data Monitoring

        void LoadDefault()
        {
            Catchments.Clear();
            Catchments.Add(new Catchment());
        }

        public ObservableCollectionEx<Catchment> Catchments { get; private set; }

        [Delegator(nameof(Catchments), "**items**", nameof(Catchment.Area))]
        public double TotalArea
        {
            get { return Catchments.Sum(catchment => catchment.Area); }
        }

        [Delegator(nameof(Catchments), "**items**", nameof(Catchment.Area))]
        [Delegator(nameof(Catchments), "**items**", nameof(Catchment.RunoffC))]
        public double TotalCA
        {
            get { return Catchments.Sum(catchment => catchment.RunoffC * catchment.Area); }
        }

        /// <summary>
        /// With no catchments, or a zero total area, this is a floating-point division by zero and
        /// yields NaN or infinity rather than throwing.
        /// </summary>
        [Delegator(nameof(TotalCA))]
        [Delegator(nameof(TotalArea))]
        public double AverageC
        {
            get { return TotalCA / TotalArea; }
        }

        public TimeOfConcentration Tc { get { return Get<TimeOfConcentration>(); } set { Set(value); } }

        public Dictionary<ARIValues, List<StormDurationEvent>> RainfallOutput { get; private set; }

        public object RainfallOutputMonitor { get { return null; } }

        /// <summary>
        /// Sums Area × RunoffC like TotalCA, multiplies by the intensity and divides by 360: one
        /// catchment of 10 at 0.9 with an intensity of 120 gives 9 × 120 / 360 = 3.
        /// </summary>
        private double PeakQ(double rainfallIntensity)
        {
            double totalCA = 0;
            foreach (var catchment in Catchments)
            {
                totalCA += catchment.Area * catchment.RunoffC;
            }

            return totalCA * rainfallIntensity / 360;
        }

        /// <summary>
        /// Rebuilds the cache from scratch. The loop runs tcTrialNumber + 1 times with durations (1
        /// + i × tcIncrement) × Tc.Time, so Tc.Time 20, increment 0.5 and 2 trials give 20, 30 and
        /// 40. For each duration, each ARI the curve returns gets one event appended in loop order.
        /// </summary>
        public void BuildRainfallOutput(DALSARIO.DraNet.Data.IDF.IDFData idf, DALSARIO.Parameters.PondCAD.ParaIDF paraIDF, double tcIncrement, int tcTrialNumber)
        {
            RainfallOutput.Clear();
            var idfCurve = DALSARIO.DraNet.Data.IDF.IDFCurve.Create(idf, paraIDF);

            for (int i = 0; i <= tcTrialNumber; i++)
            {
                var stormDuration = (1 + i * tcIncrement) * Tc.Time;
                foreach (var output in idfCurve.Calculate(stormDuration))
                {
                    if (!RainfallOutput.ContainsKey(output.Key))
                        RainfallOutput.Add(output.Key, new List<StormDurationEvent>());

                    RainfallOutput[output.Key].Add(new StormDurationEvent(stormDuration, output.Value.ActualRainfallIntensity, PeakQ(output.Value.ActualRainfallIntensity)));
                }
            }

            RaisePropertyChanged(nameof(RainfallOutputMonitor));
        }

        #region IMESSerializable

        public uint Version { get { return 2; } }

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(Tc);
            writer.Write(Catchments);
            writer.Write(RainfallOutput);
        }

        /// <summary>
        /// Fields are read in the order Serialize wrote them. Version 1 files keyed the rainfall
        /// dictionary by float, so each key is truncated to int and cast to ARIValues before going
        /// into the freshly cleared cache.
        /// </summary>
        public void Deserialize(IMESDeserializer reader, uint version)
        {
            Tc = reader.ReadObject<TimeOfConcentration>();
            reader.ReadListIntoCollection(Catchments);

            if (version == 1)
            {
                var dictionary = new Dictionary<float, List<StormDurationEvent>>();
                reader.ReadDictionaryIntoCollection(dictionary);
                RainfallOutput.Clear();
                foreach (var pair in dictionary)
                {
                    RainfallOutput.Add((ARIValues)(int)(pair.Key), pair.Value);
                }

                return;
            }

            reader.ReadDictionaryIntoCollection(RainfallOutput);
        }

        #endregion IMESSerializable
    }
}
