/*
 * Wraps a horizontal alignment of points, lines and curves for the road engine. It hands the base
 * class two factories: one builds a line engine for each line, and the other builds a curve engine
 * for each curve, with spiral engines made from the design parameters. Its Delegator attributes
 * tie changes in point positions, crossfalls, radii, superelevation, widening and spiral tangent
 * lengths to PropertyChangeMonitor. When the base class calls RaiseLengthEvent, the cached last
 * line is refreshed and TotalLength is announced before the two update events fire. TotalLength,
 * PointAt and GetGeometryChainages then answer chainage queries, including those made through
 * DesignProvider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.Road.Data.Entities;
using DALSARIO.Road.Data.Entities.Horizontal;
using DALSARIO.Road.Data.Entities.Vertical;
using DALSARIO.Road.Data.Parameters.Design;
using DALSARIO.Road.Engine.EntityEngines.Vertical;
using DALSARIO.Utilities.Extension;
using HorizontalSuperElevation = DALSARIO.Road.Data.Entities.Superelevation.SuperelevationDefinition;
using WideningCurve = DALSARIO.Road.Data.Entities.CurveWidening.WideningDefinition;

namespace DALSARIO.Road.Engine.EntityEngines.Horizontal
{
    public class HorizontalAlignmentEngine : AlignmentEngineBase<HorizontalPoint, HorizontalLine, HorizontalCurve, HorzLineEngine, HorzCurveEngine>, IRoadLengthProvider
    {
        /// <summary>
        /// The curve factory captures parent and param. Every curve engine gets the same
        /// superelevation adjustment factors and maximum relative gradients, and its spirals are
        /// built from param.Horizontal.
        /// </summary>
        public HorizontalAlignmentEngine(
            Alignment<HorizontalPoint, HorizontalLine, HorizontalCurve> source,
            RoadString parent,
            IMasterParameter masterParameter,
            DesignParams param)
            : base(
                  source,
                  masterParameter,
                  new Func<HorizontalLine, EngineMapping<HorizontalLine, HorizontalCurve, HorzLineEngine, HorzCurveEngine>, HorzLineEngine>
                      ((l, m) => new HorzLineEngine(l, m)),
                  new Func<HorizontalCurve, EngineMapping<HorizontalLine, HorizontalCurve, HorzLineEngine, HorzCurveEngine>, HorzCurveEngine>
                      ((c, m) => new HorzCurveEngine(parent, c, param.Superelevation.AdjustmentFactors, param.Superelevation.MaxRelativeGradients, m,
                                       (sp, cu) => new HorzSpiralEngine(sp, cu, param.Horizontal))))
        {
            // The base constructor has built Lines by now, so LastLine can be set straight away.
            UpdateLineProperties2();
        }

        /// <summary>
        /// Holds no value of its own; it exists only to carry the Delegator attributes listing the
        /// nested properties watched on points, lines and curves.
        /// </summary>
        [Delegator(nameof(Points), "**items**", nameof(HorizontalPoint.Position))]
        [Delegator(nameof(Lines), "**items**", nameof(HorizontalLine.Crossfall), nameof(HorizontalLine.Crossfall.Left))]
        [Delegator(nameof(Lines), "**items**", nameof(HorizontalLine.Crossfall), nameof(HorizontalLine.Crossfall.Right))]
        [Delegator(nameof(Curves), "**items**", nameof(HorizontalCurve.Radius))]
        [Delegator(nameof(Curves), "**items**", nameof(HorizontalCurve.Superelevation))]
        [Delegator(nameof(Curves), "**items**", nameof(HorizontalCurve.Superelevation), nameof(HorizontalSuperElevation.LeftSuperE))]
        [Delegator(nameof(Curves), "**items**", nameof(HorizontalCurve.Superelevation), nameof(HorizontalSuperElevation.RightSuperE))]
        [Delegator(nameof(Curves), "**items**", nameof(HorzCurveEngine.WideningData))]
        [Delegator(nameof(Curves), "**items**", nameof(HorzCurveEngine.WideningData), nameof(WideningCurve.DoApply))]
        [Delegator(nameof(Curves), "**items**", nameof(HorzCurveEngine.WideningData), nameof(WideningCurve.WideningAmount))]
        [Delegator(nameof(Curves), "**items**", nameof(HorizontalCurve.SpiralIn), nameof(HorzSpiralEngine.TangentLength))]
        [Delegator(nameof(Curves), "**items**", nameof(HorizontalCurve.SpiralOut), nameof(HorzSpiralEngine.TangentLength))]
        private object PropertyChangeMonitor { get; }

        /// <summary>
        /// DesignProvider holds back its DataChanged while this is true and raises it once when it
        /// turns false.
        /// </summary>
        [Delegator(nameof(PropertyChangeMonitor))]
        [Delegator(nameof(Data), nameof(Data.IsUpdating))]
        public override bool IsUpdating => Data.IsUpdating;

        /// <summary>
        /// Raised only from RaiseLengthEvent, after the TotalLength change, so handlers already see
        /// the new length.
        /// </summary>
        public event EventHandler FinishHorzDataUpdate;

        /// <summary>
        /// Raised straight after FinishHorzDataUpdate in the same call.
        /// </summary>
        public event EventHandler UpdateHorzDetailingReport; 

        private void UpdateLineProperties2()
        {
            // LastLine is cached because TotalLength of an open alignment is read from the end of
            // the last line.
            if (Lines != null && Lines.Any()) LastLine = Lines.Last();
            else LastLine = null;
        }

        /// <summary>
        /// Stored through Get and Set rather than a plain field, so assigning it goes through the
        /// observable property store.
        /// </summary>
        private HorzLineEngine LastLine
        {
            get => Get<HorzLineEngine>(nameof(LastLine));
            set => Set(value, nameof(LastLine));
        }

        /// <summary>
        /// LastLine is refreshed before TotalLength is raised, so listeners read the new length.
        /// </summary>
        protected override void RaiseLengthEvent()
        {
            UpdateLineProperties2();
            // This must follow UpdateLineProperties2, because an open alignment reads TotalLength
            // from LastLine.
            RaisePropertyChanged(nameof(TotalLength));
            FinishHorzDataUpdate?.Invoke(this, EventArgs.Empty);
            UpdateHorzDetailingReport?.Invoke(this, EventArgs.Empty);
        }

        public double TotalLength
        {
            get
            {
                // when closed, the last line length includes the length of the other curves.
                // use the closing curve to calculate instead.
                if (IsClosed)
                {
                    // A closed alignment with no curves reports a length of 0.
                    return Curves.Any() ? (Data.ClosingCurveAtFront ? Curves.First() : Curves.Last()).LengthAfter : 0;
                }
                // An open alignment with no lines reports 0. Otherwise the length is the chainage
                // at the end of the last line; for example, a last line ending at 1250.0 gives
                // 1250.0.
                return LastLine?.LengthAfter ?? 0;
            }
        }

        public bool IsClosed => Data.IsClosed;

        public bool IsClockwise => Data.IsClockwise;

        /// <summary>
        /// Every geometry returned must implement IOffsetGeometrySource, or the cast throws.
        /// </summary>
        public PointD PointAt(double chainage, double offset = 0)
        {
            // The offset is passed through unchanged, so 0 gives the point on the centreline at
            // that chainage.
            return ((IOffsetGeometrySource)GeometryAt(chainage)).PointAt(chainage, offset);
        }

        /// <summary>
        /// Always includes 0 and TotalLength; a SortedSet removes duplicate chainages shared by
        /// curve ends and the bounds.
        /// </summary>
        public SortedSet<double> GetGeometryChainages(double curveApproximationInterval)
        {
            var result = new SortedSet<double> { 0 };
            // Only curves are sampled here; lines add no chainages of their own.
            foreach (var curve in Curves)
            {
                result.AddRange(curve.GetGeometryChainages(curveApproximationInterval, 3, true));
            }
            // For a closed alignment this value comes from the closing curve rather than from the
            // last line.
            result.Add(TotalLength);
            return result;
        }
    }
}
