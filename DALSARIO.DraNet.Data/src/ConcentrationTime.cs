/*
 * Computes a drain's time of concentration from the overland flow time, the largest upstream value
 * and the travel time along the drain, with a design minimum as a floor. DrainTime is cached and
 * depends on the drain's geometry, the design settings and the drain-type tables. Those settings
 * and tables are copied from Parameters whenever it is replaced. PreviousConcentrationTime is set
 * from outside through its internal setter and otherwise stays 0.
 */
using DALSARIO.DraNet.Data.Compatibility;
using DALSARIO.DraNet.Data.DrainTypes;
using DALSARIO.DraNet.Data.Parameters;
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.Data.Entities;
using System;
using System.ComponentModel;
using System.Linq;
using DALSARIO.GraphAlgorithm;
using DALSARIO.NodeBranchCompute.Algorithm;
using DALSARIO.Utilities.DataStructures;
using DALSARIO.Utilities.Extension;
using DALSARIO.MiTS.Common.Data;

namespace DALSARIO.DraNet.Data
{
    public class ConcentrationTime : CachingObservableObject
    {
        public Drain Drain { get; }

        public Parameters.Parameters Parameters { get { return Get<Parameters.Parameters>(); } set { Set(value); } }

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnMyPropertyChanged(sender, e);

            // Replacing Parameters copies its Design and DrainTypes into this object's own
            // properties, so delegations on DesignParams and DrainTypes also follow the change. A
            // null Parameters clears both.
            if (e.PropertyName == nameof(Parameters))
            {
                DesignParams = Parameters?.Design;
                DrainTypes = Parameters?.DrainTypes;
            }
        }

        public Design DesignParams { get { return Get<Design>(); } set { Set(value); } }

        public DrainTypes.DrainTypes DrainTypes { get { return Get<DrainTypes.DrainTypes>(); } set { Set(value); } }

        public ConcentrationTime(Drain drain)
        {
            Drain = drain;
            // Drain is assigned directly rather than through Set, so the change is raised
            // explicitly for the delegations that start at Drain.
            RaisePropertyChanged(nameof(Drain));
        }

        public double PreviousConcentrationTime { get; internal set; }

        [Delegator("Drain", "Length")]
        [Delegator("Drain", "Dimension", "")]
        [Delegator("Drain", "DrainType", "ManningCoefficients", "Coefficients")]
        [Delegator("Drain", "InverseGradient")]
        [Delegator("DesignParams", "DrainFlowMethod")]
        [Delegator("DesignParams", "AverageDrainVelocity")]
        [Delegator("DrainTypes", "BlockIteration", "H1Ratio")]
        [Delegator("DrainTypes", "BlockIteration", "W1Ratio")]
        [Delegator("DrainTypes", "HalfRoundIteration", "H1Ratio")]
        [Delegator("DrainTypes", "HalfRoundIteration", "W1Ratio")]
        public double DrainTime
        {
            get
            {
                return GetCached<double>(() =>
                {
                    // Returns NaN when design settings are missing, when no drain-type entry
                    // matches the drain's part family, or when the dimension belongs to another
                    // drain type. NaN then carries through RawValue and Value, because Math.Max
                    // returns NaN for a NaN argument.
                    if (DesignParams == null
                        || DrainTypes[Drain.DrainType.ID].Count(dtt => dtt.PartFamilyName == Drain.PartFamilyName) == 0
                        || Drain.DrainType.ID != Drain.Dimension.DrainTypeID)
                    {
                        return double.NaN;
                    }

                    // Length is divided by 1000 and then by 60 times a velocity, e.g. 120000 with
                    // velocity 1.0 gives 120 / 60 = 2.
                    var length = Drain.Length / 1000;
                    if (DesignParams.DrainFlowMethod == DrainFlowMethod.ConstantAverageVelocity)
                    {
                        return length / (60 * DesignParams.AverageDrainVelocity);
                    }

                    // Otherwise the drain and its end nodes are converted into a compute model,
                    // and that model's hydraulic velocity takes the place of the fixed average
                    // velocity.
                    var from = ProjectConverter.Convert(Drain.From);
                    var to = ProjectConverter.Convert(Drain.To);
                    var dt = ProjectConverter.Convert(Drain, from, to, DrainTypes, Parameters);
                    return length / (60 * dt.Velocity());
                });
            }
        }

        [Delegator(nameof(Drain), "OverlandFlowTime")]
        public double OverlandFlowTime
        {
            get
            {
                // A NaN overland flow time counts as 0.
                if (!double.IsNaN(Drain.OverlandFlowTime))
                {
                    return Drain.OverlandFlowTime;
                }

                return 0;
            }
        }

        [Delegator(nameof(OverlandFlowTime))]
        [Delegator(nameof(DrainTime))]
        internal double RawValue
        {
            get
            {
                // Takes the later of overland arrival and upstream arrival, then adds the travel
                // time in this drain, e.g. overland 5, upstream 8 and drain 2 give 10. A NaN
                // upstream value counts as 0.
                var olf = OverlandFlowTime;
                var prev = double.IsNaN(PreviousConcentrationTime) ? 0 : PreviousConcentrationTime;
                var cft = Math.Max(olf, prev) + DrainTime;

                return cft;
            }
        }

        [Delegator(nameof(RawValue))]
        [Delegator(nameof(DesignParams), nameof(Design.MinTC))]
        public double Value
        {
            get
            {
                // Floors the raw time at the design minimum, e.g. raw 3 with MinTC 5 gives 5;
                // without design settings the result is NaN.
                return DesignParams == null ? double.NaN : Math.Max(RawValue, DesignParams.MinTC);
            }
        }
    }
}
