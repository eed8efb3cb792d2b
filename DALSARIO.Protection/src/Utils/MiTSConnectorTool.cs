using System.Collections.Generic;

namespace DALSARIO.Protection.Utils
{
    /// <summary>
    /// Each named duration's integer value equals its number of months, and the values skip
    /// numbers, so not every integer from 1 to 18 is a member. Permanent is 10000 rather than a
    /// month count.
    /// </summary>
    public enum TrialDurationMonth
    {
        /// <summary>
        /// One month
        /// </summary>
        OneMonth = 1,

        /// <summary>
        /// Two month
        /// </summary>
        TwoMonth = 2,

        /// <summary>
        /// Three month
        /// </summary>
        ThreeMonth = 3,

        /// <summary>
        /// Six month
        /// </summary>
        SixMonth = 6,

        /// <summary>
        /// Nine month
        /// </summary>
        NineMonth = 9,

        /// <summary>
        /// Twelve month
        /// </summary>
        TwelveMonth = 12,

        /// <summary>
        /// Fifteen month
        /// </summary>
        FifteenMonth = 15,

        /// <summary>
        /// Eighteen month
        /// </summary>
        EighteenMonth = 18,

        /// <summary>
        /// Permanent
        /// </summary>
        Permanent = 10000
    }

    /// <summary>
    /// List version of MiTS
    /// </summary>
    public enum MiTSVersionEnum
    {
        /// <summary>
        /// MiTS V2
        /// </summary>
        MiTS2,

        /// <summary>
        /// MiTS V3
        /// </summary>
        MiTS3,

        /// <summary>
        /// MiTS 10 on Windows NT
        /// </summary>
        VersionMiTS10_WinNT
    }
}
