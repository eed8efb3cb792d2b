/*
 * Error kinds an analysis can record; each member carries its human-readable text in a Description
 * attribute.
 */
using System;
using System.ComponentModel;

namespace DALSARIO.SewNet.SewNetEngine.AnalysisStates
{
    /// <summary>
    /// ErrorState writes these values to streams as plain ints, so a member's number is its stored
    /// meaning: reordering members, inserting one before the end or removing one changes what
    /// existing data reads back as.
    /// </summary>
    public enum ErrorItem
    {
        [Description("Sewer ends above ground level")]
        AboveGround = 0,
        [Description("Sewer IL lower than FIXED Manhole IL")]
        BelowManhole,
        [Description("Velocity is out of range!")]
        Velocity,
        [Description("Peak Flow is higher than Capacity!")]
        Capacity,
        /// <summary>
        /// Still occupies value 4; deleting it would renumber MHDepth and every later member and
        /// change how stored errors read back.
        /// </summary>
        [Obsolete]
        [Description("Velocity is out of range!\nPeak Flow is higher than Capacity!")]
        VelocityAndCapacity,
        [Description("Fixed MH depth is less than minimum MH depth")]
        MHDepth,
        [Description("Fixed gradient is out of range")]
        Gradient,

        /// <summary>
        /// The members from StorageWell through PumpedFlow are raised by SewerValidator's
        /// force-main and receiving-pipe checks.
        /// </summary>
        [Description("Storage Well is required for this force main pipe")]
        StorageWell,
        [Description("Remaining pressure from incoming force main pipe is higher than the design working pressure of this pipe")]
        RemainingPressure,
        [Description("Pump does not provide enough head to cover the length of the pipe")]
        PumpHead,
        [Description("Number of pumping cycles is out of range")]
        PumpingCycle,
        [Description("Retention Time of the storage well is too high")]
        WellRetentionTime,
        [Description("Retention Time of the pipe is too high")]
        PipeRetentionTime,
        [Description("Normal pressure in pipe is higher than the design working pressure of this pipe")]
        ForceMainNormalPressure,
        [Description("Surge pressure in pipe is higher than the design working pressure of this pipe")]
        ForceMainSurgePressure,
        [Description("Pumped flow is lower than peak flow")]
        PumpedFlow,
        [Description("Outgoing IL is higher than incoming IL")]
        OutgoingILHigher,
    }
}
