/*
 * Determines the widening amount for one curve. ParameterWidening uses the entered amount when the
 * definition is user-defined. Otherwise it looks the amount up in the current widening table by
 * vehicle type, lane count, generalized width, design speed and radius. ActualWidening raises that
 * to the table's minimum and gives 0 when widening is not applied. On a change of
 * ParameterWidening or of the road offsets, the looked-up value is written back into a
 * non-user-defined definition.
 */
using System;
using DALSARIO.Library.Mvvm;
using DALSARIO.Road.Data.Entities;
using DALSARIO.Road.Data.Entities.CurveWidening;
using DALSARIO.Road.Data.Entities.Horizontal;
using DALSARIO.Road.Data.Parameters.Design;

namespace DALSARIO.Road.Engine.CurveWidening
{
    public class WideningDefinitionEngine : ObservableObject
    {
        private WideningDefinition Definition { get; }
        private CurveWideningsData DataTable { get; }
        private RoadString Road { get; }

        private HorizontalCurve Curve { get; }

        public WideningDefinitionEngine(WideningDefinition definition, RoadString road, HorizontalCurve curve, CurveWideningsData data)
        {
            Road = road;
            Curve = curve;
            DataTable = data;
            Definition = definition;
        }

        /// <summary>
        /// Always returns null. It depends on the road's offset-collection monitor, so offset
        /// changes raise a notification that OnMyPropertyChanged reacts to.
        /// </summary>
        [Delegator(nameof(Road),  nameof(RoadString.RoadOffsetCollectionChangedMonitor))]
        object RoadOffsetsMonitor => null;
        
        protected override void OnMyPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
            // Reacts only to these two properties and only when a definition exists.
            if ((args.PropertyName == nameof(ParameterWidening) || args.PropertyName == nameof(RoadOffsetsMonitor) ) && Definition != null)
            {
                if (!Definition.IsUserDefined)
                {
                    // The amount is written only when it differs, so an unchanged lookup leaves
                    // the definition untouched.
                    if (Definition.WideningAmount != ParameterWidening)
                    {
                        Definition.WideningAmount = ParameterWidening;
                    }
                }
            }
        }
        
        [Delegator(nameof(Curve), nameof(HorizontalCurve.DesignSpeed))]
        [Delegator(nameof(Curve), nameof(HorizontalCurve.Radius))]
        [Delegator(nameof(Road), nameof(RoadString.GeneralizedWidth))]
        [Delegator(nameof(Road), nameof(RoadString.NrOfLanes))]
        [Delegator(nameof(Road), nameof(RoadString.CurveWideningProperties), nameof(RoadString.CurveWideningProperties.VehicleType))]
        [Delegator(nameof(Definition), nameof(Definition.IsUserDefined))]
        [Delegator(nameof(Definition), nameof(Definition.WideningAmount))]
        [Delegator(nameof(DataTable), nameof(DataTable.Current))]
        private double ParameterWidening
        {
            get
            {
                // User-defined amounts are returned as stored. All other amounts come from the
                // table lookup with the road's and curve's current values.
                var val = Definition.IsUserDefined
                    ? Definition.WideningAmount
                    : DataTable.Current.LookUp(Road.CurveWideningProperties.VehicleType, Road.NrOfLanes, Road.GeneralizedWidth, Curve.DesignSpeed, Curve.Radius);
                
                return val;
            }
        }
        
        [Delegator(nameof(ParameterWidening))]
        [Delegator(nameof(DataTable), nameof(DataTable.Current))]
        [Delegator(nameof(DataTable), nameof(DataTable.Current), nameof(DataTable.Current.MinimumWidening))]
        [Delegator(nameof(Definition), nameof(Definition.DoApply))]
        public double ActualWidening
        {
            get
            {
                if (!Definition.DoApply)
                    return 0;

                // The table minimum is a floor. Example: a lookup of 0.4 with minimum 0.6 gives
                // 0.6.
                return System.Math.Max(ParameterWidening, DataTable.Current.MinimumWidening);
            }
        }
    }
}
