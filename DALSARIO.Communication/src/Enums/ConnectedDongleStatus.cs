/*
 * Dongle check results, stored as a byte, with the message text for each in its Description.
 * Values 0 to 6 are consecutive. Barred alone sits at 16 (0x10), the same number as
 * ExtraInfoResult.Barred, so casting between the two enums keeps the barred meaning.
 */
using System.ComponentModel;                                                                                

namespace DALSARIO.Communication.Enums
{        
    public enum ConnectedDongleStatus:byte
    {
        [Description("OK, no problem.")]
        OK=0,
        [Description("No hardlock is attached.")]
        NoHardlock=1,
        [Description("Hard lock expired, please contact the support  to obtain activation package!")]
        Expired=2,
        [Description("Hard lock not activated, please contact the support to obtain activation package!")]
        NotActivated=3,
        [Description("Hard lock error ( battery dies), please contact the support!")]
        BatteryDies=4,
        [Description("Not suitable due to unknown reasons.")]
        NotSuitable=5,
        [Description("Hard lock unkown error, please contact the support!")]
        UnknownError=6,
        /// <summary>
        /// At 16 this is the only value outside 0 to 6, so a range check such as status &lt;=
        /// UnknownError leaves it out.
        /// </summary>
        [Description("Hard lock seriously damaged and can potentially cause the OS to behave instably, please contact the support!")]
        Barred=16,
    }
}
