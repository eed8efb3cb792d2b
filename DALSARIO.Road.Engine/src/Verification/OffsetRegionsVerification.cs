/*
 * Checks the width regions of each offset item on one road side and turns every problem into a
 * verification output. Each check is a filtering property over Offsets. OnMyPropertyChanged reacts
 * when a change is raised under a check's name: it removes that check's earlier outputs, adds one
 * output per offending item and calls NotifyUpdate. The constructor raises the first round of
 * changes. It also subscribes to the road string engine, so the end-chainage check reruns whenever
 * the road string is updated. Nothing is checked while RoadString is null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DALSARIO.MiTS.Common.Data.Verification;
using DALSARIO.Road.Data.Entities;
using DALSARIO.Road.Data.Entities.RoadWidth;
using DALSARIO.Road.Data.Parameters;
using DALSARIO.Road.Engine.EntityEngines;
using OffsetModel = DALSARIO.Road.Data.Entities.RoadWidth.OffsetPoint;

namespace DALSARIO.Road.Engine.Verification
{
    /// <summary>
    /// Ensures the configured road width <see cref="OffsetRegion"/>s within <see cref="Offsets"/>, for a given <see cref="ChainagedRoadModel.RoadString"/>,
    /// are valid
    /// These include:
    /// - wrong start and/or end chainage.
    /// - start chainage is larger than end chainage.
    /// - negative width.
    /// </summary>
    public class OffsetRegionsVerification : VerificationBase
    {
        /// <summary>
        /// Builds the display object attached to each per-item output, one for each offending
        /// offset item.
        /// </summary>
        private readonly IEntityDisplayFactory<RoadOffsetItem> _displayFac;
        /// <summary>
        /// The road side whose items are checked; its LastLength is the length that every item's
        /// last region is compared against.
        /// </summary>
        protected RoadOffsetsSide Offsets { get; }
        public Kernel Kernel { get; }
        private RoadString RoadString { get; }
        private RoadStringEngine RoadStringEngine { get; }

        public OffsetRegionsVerification(RoadStringEngine roadStringEngine, RoadOffsetsSide offsets,
            IEntityDisplayFactory<RoadOffsetItem> displayFac, Kernel kernel)
        {
            _displayFac = displayFac;
            Offsets = offsets;
            Kernel = kernel;
            RoadString = roadStringEngine.Road;
            RaisePropertyChanged(nameof(RoadString));
            // Raised once the road string is set, as the checks are skipped without it.
            RaisePropertyChanged(nameof(Offsets));
            RoadStringEngine = roadStringEngine;
            // Only the negative end-chainage check is rerun on a road string update; the other
            // checks rerun only when a change is raised under their own names.
            RoadStringEngine.RoadStringUpdated += RoadStringUpdated;
            // Raising each check name once makes OnMyPropertyChanged build that check's first set
            // of outputs.
            RaisePropertyChanged(nameof(NegativeEndCH));
            RaisePropertyChanged(nameof(NegativeWidth));
            RaisePropertyChanged(nameof(Kernel));
        }

        /// <summary>
        /// Handler for the engine's RoadStringUpdated event; re-raising NegativeEndCH makes
        /// OnMyPropertyChanged replace the end-chainage output.
        /// </summary>
        private void RoadStringUpdated(object sender, EventArgs e)
        {
            RaisePropertyChanged(nameof(NegativeEndCH));
        }

        /// <summary>
        /// Returns all <see cref="RoadOffsetItem"/>s that have at least one <see cref="RoadOffsetItem.Offsets"/>
        /// with start chainage larger than end chainage.
        /// </summary>
        [Delegator("Offsets", "**items**", "Offsets", "**items**", "From", nameof(OffsetModel.Chainage))]
        [Delegator("Offsets", "**items**", "Offsets", "**items**", "To", nameof(OffsetModel.Chainage))]
        private IEnumerable<RoadOffsetItem> InvalidRegions => Offsets.Where(o =>
            o.Offsets.Any(r => r.From.Chainage > r.To.Chainage));

        /// <summary>
        /// Returns all <see cref="RoadOffsetItem"/>s that have at least one <see cref="RoadOffsetItem.Offsets"/>
        /// with negative width
        /// </summary>
        [Delegator("Offsets", "**items**", "Offsets", "**items**", "From", nameof(OffsetModel.Width))]
        [Delegator("Offsets", "**items**", "Offsets", "**items**", "To", nameof(OffsetModel.Width))]
        [Delegator("Kernel", nameof(Kernel.UseNetTopologySuite))]
        private IEnumerable<RoadOffsetItem> NegativeWidth =>
            Offsets.Where(o => o.Offsets.Any(r => r.From.Width < 0 || r.To.Width < 0));

        /// <summary>
        /// Returns all <see cref="RoadOffsetItem"/>s whose first region does not start at chainage zero.
        /// </summary>
        [Delegator("Offsets", "**items**", "Offsets", "**items**", "From", nameof(OffsetModel.Chainage))]
        [Delegator("Offsets", "**items**", "Offsets", "**items**", "To", nameof(OffsetModel.Chainage))]
        [Delegator("RoadString", nameof(RoadString.ChainageOffset))]
        private IEnumerable<RoadOffsetItem> WrongStartCH => Offsets.Where(o =>
            !(o.Offsets.First().From.Chainage == 0));

        /// <summary>
        /// Items whose last region does not end at the side's LastLength, within 0.001. With
        /// LastLength 100, an end of 100.0005 passes (difference 0.0005), while 100.002 is flagged.
        /// Last() needs each item to hold at least one region.
        /// </summary>
        [Delegator("Offsets", "**items**", "Offsets", "**items**", "From", nameof(OffsetModel.Chainage))]
        [Delegator("Offsets", "**items**", "Offsets", "**items**", "To", nameof(OffsetModel.Chainage))]
        [Delegator("RoadString", nameof(RoadString.ChainageOffset))]
        private IEnumerable<RoadOffsetItem> WrongEndCH => Offsets.Where(o =>
            Math.Abs(o.Offsets.Last().To.Chainage - Offsets.LastLength) > .001);

        /// <summary>
        /// True when the side's LastLength is below zero; it drives a single road-level output
        /// rather than one output per item.
        /// </summary>
        private bool NegativeEndCH => Offsets.LastLength < 0;

        /// <summary>
        /// Items with a zero-length region whose two ends also share the same width, compared
        /// exactly. From (50, 3.5) to (50, 3.5) is flagged; a zero-length step from (50, 3.5) to
        /// (50, 4.0) is not.
        /// </summary>
        [Delegator("Offsets", "**items**", "Offsets", "**items**", "From", nameof(OffsetModel.Chainage))]
        [Delegator("Offsets", "**items**", "Offsets", "**items**", "To", nameof(OffsetModel.Chainage))]
        [Delegator("Offsets", "**items**", "Offsets", "**items**", "From", nameof(OffsetModel.Width))]
        [Delegator("Offsets", "**items**", "Offsets", "**items**", "To", nameof(OffsetModel.Width))]
        private IEnumerable<RoadOffsetItem> RedundantRegions
        {
            get => Offsets.Where(o => o.Offsets.Any(r =>
                r.From.Chainage == r.To.Chainage && r.From.Width == r.To.Width));
        }

        private void DisplayRoadOffsetItems(IEnumerable<RoadOffsetItem> roItems, string errorMsg, VerificationOutput.Level veriLevel)
        {
            foreach (var o in ((IVerification)this).Outputs.Where(op => op.Type == VerificationOutput.Level.Error).ToArray())
            {
                RemoveOutput(o);
                foreach (var offsetItem in roItems)
                {
                    var errMsg = offsetItem.Name + " has offset region(s) with " + errorMsg;
                    var output = new VerificationOutput(errMsg, veriLevel, _displayFac.Create(offsetItem),
                        "delete and reinput the region");
                    AddOutput(output, true);
                }
            }
        }

        /// <summary>
        /// Dispatches on the changed property name after the base handler has run. Each branch
        /// first removes its own output types, so repeated runs replace outputs rather than pile
        /// them up. It then rebuilds the outputs from the current filter results and calls
        /// NotifyUpdate.
        /// </summary>
        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
            if (RoadString is null) return;
            // This test sits outside the if/else-if chain below, so an InvalidRegions change is
            // handled independently of the other branches.
            if (args.PropertyName == nameof(InvalidRegions))
            {
                RemoveOutputOfType<InvalidRegionVerificationOutput>();
                foreach (var offsetItem in InvalidRegions)
                {
                    var output = new InvalidRegionVerificationOutput(offsetItem.Name, _displayFac.Create(offsetItem));
                    AddOutput(output, false);
                }
                NotifyUpdate();
            }

            if (args.PropertyName == nameof(NegativeWidth))
            {
                // Both warning types are cleared whichever kernel mode is active, so toggling
                // UseNetTopologySuite leaves only the type that matches the new mode.
                RemoveOutputOfType<NegativeWidthVerificationOutput>();
                RemoveOutputOfType<NegativeWidthVerificationOutput_NTS>();
                // Without the NTS kernel the plain negative-width warning is used; with it, the
                // warning says negative parts are adjusted to zero.
                if (!Kernel.UseNetTopologySuite)
                {
                    foreach (var offsetItem in NegativeWidth)
                    {
                        var output = new NegativeWidthVerificationOutput(offsetItem.Name, _displayFac.Create(offsetItem));
                        AddOutput(output, false);
                    }
                }
                else
                {
                    foreach (var offsetItem in NegativeWidth)
                    {
                        var output = new NegativeWidthVerificationOutput_NTS(offsetItem.Name, _displayFac.Create(offsetItem));
                        AddOutput(output, false);
                    }
                }
                NotifyUpdate();
            }
            else if (args.PropertyName == nameof(NegativeEndCH))
            {
                RemoveOutputOfType<EndCHVerificationOutput>();
                // Only one output is added for the whole road. It is error-level and has no entity
                // display attached.
                if (NegativeEndCH)
                {
                    AddOutput(new EndCHVerificationOutput(RoadString), true);
                }
                NotifyUpdate();
            }
            else if (args.PropertyName == nameof(RedundantRegions) ||
                     args.PropertyName == nameof(WrongStartCH) ||
                     args.PropertyName == nameof(WrongEndCH))
            {
                // The three chainage and redundancy checks share one branch, so a change raised
                // for any one of them rebuilds all three output types together.
                RemoveOutputOfType<WrongStartCHVerificationOutput>();
                RemoveOutputOfType<WrongEndCHVerificationOutput>();
                RemoveOutputOfType<RedundantRegionVerificationOutput>();
                foreach (var offsetItem in WrongStartCH)
                {
                    // The expected start shown to the user is RoadString.ChainageOffset.
                    var output = new WrongStartCHVerificationOutput(offsetItem.Name, RoadString.ChainageOffset, _displayFac.Create(offsetItem));
                    AddOutput(output, false);
                }
                foreach (var offsetItem in WrongEndCH)
                {
                    // Converts the side's LastLength into the displayed chainage through the road
                    // string; the value is the same for every item in this loop.
                    var endCH = RoadString.GetOffsetChainage(Offsets.LastLength);
                    var output = new WrongEndCHVerificationOutput(offsetItem.Name, endCH, _displayFac.Create(offsetItem));
                    AddOutput(output, false);
                }
                foreach (var offsetItem in RedundantRegions)
                {
                    var output = new RedundantRegionVerificationOutput(offsetItem.Name, _displayFac.Create(offsetItem));
                    AddOutput(output, false);
                }
                NotifyUpdate();
            }
        }

        /// <summary>
        /// Ensure that the defined Chainage of the road string is possitive,
        /// </summary>
        private class EndCHVerificationOutput : VerificationOutput
        {
            /// <summary>
            /// Error-level output that names the road by its Mark; unlike the per-item outputs, it
            /// carries no entity display.
            /// </summary>
            public EndCHVerificationOutput(RoadString roadString) : base(
            roadString.Mark + " end chainage is negative", Level.Error, null,
            "Ensure that the End Chainage is >0")
            {
            }
        }

        /// <summary>
        /// Ensures that offset regions do not have start chainage larger than end chainage
        /// </summary>
        private class InvalidRegionVerificationOutput : VerificationOutput
        {
            public InvalidRegionVerificationOutput(string invalidName, IEntityDisplay display) : base(
                invalidName + " has offset region(s) with start chainage larger than end chainage.", Level.Error,
                display, "make sure that start chainage is always less than end chainage")
            {
            }
        }

        /// <summary>
        /// Ensures that offset regions do not have negative width
        /// </summary>
        private class NegativeWidthVerificationOutput : VerificationOutput
        {
            public NegativeWidthVerificationOutput(string invalidName, IEntityDisplay display) : base(
                invalidName + " contains negative width.", Level.Warning,
                display, "Make sure the road widths do not contain negative values.")
            {
            }
        }
        /// <summary>
        /// Used instead of NegativeWidthVerificationOutput when Kernel.UseNetTopologySuite is set.
        /// </summary>
        private class NegativeWidthVerificationOutput_NTS : VerificationOutput
        {
            public NegativeWidthVerificationOutput_NTS(string invalidName, IEntityDisplay display) : base(
                invalidName + " contains negative width which the NTS algorithm does not support.", Level.Warning,
                display, "The negative part will be adjusted to zero instead.")
            {
            }
        }
        private class WrongStartCHVerificationOutput : VerificationOutput
        {
            public WrongStartCHVerificationOutput(string invaliRegion, double startCH, IEntityDisplay display) : base(
                $"{invaliRegion} has offset region(s) with start chainage !={startCH} m", Level.Error,
                display, $"make sure that CH always starts at {startCH} m")
            {
            }
        }

        /// <summary>
        /// The end chainage is formatted with N3, three decimals, which matches the 0.001 tolerance
        /// used by WrongEndCH.
        /// </summary>
        private class WrongEndCHVerificationOutput : VerificationOutput
        {
            public WrongEndCHVerificationOutput(string invaliRegion, double endCH, IEntityDisplay display) : base(
                invaliRegion + " has offset region(s) with end chainage !=" + endCH.ToString("N3") + " m", Level.Error,
                display, "make sure that CH always ends at " + endCH.ToString("N3") + " m")
            {
            }
        }

        /// <summary>
        /// Warning-level output for items found by RedundantRegions.
        /// </summary>
        private class RedundantRegionVerificationOutput : VerificationOutput
        {
            public RedundantRegionVerificationOutput(string invalidRegion, IEntityDisplay display) : base(
                invalidRegion + " has redundant offset region(s).", Level.Warning,
                display, "make sure that start CH and End CH are not the same")
            {
            }
        }
    }
}
