/*
 * Names each application a hardlock can serve, with a Description giving its display text. The
 * implicit values run from None = 0 to Survey = 9; the explicit ones start again at 12, so 10 and
 * 11 have no member.
 */
using System.ComponentModel;

namespace DALSARIO.Communication.Enums
{
    public enum AppEnum
    {
        [Description("Node")]
        None,
        [Description("LoopWinPlus")]
        LoopWin,
        [Description("EW3D")]
        EW3D,
        [Description("Issuer")]
        Issuer,
        [Description("SewNet")]
        Sewnet,
        [Description("DraNet")]
        Dranet,
        [Description("PondCAD")]
        PondCAD,
        [Description("MiTS")]
        MiTS,
        [Description("DALSARIO-Road")]
        Road,
        [Description("DALSARIO-Survey")]
        Survey,
        /// <summary>
        /// Explicit numbering resumes here. Any member added before this line takes 10, then 11; a
        /// third such member would take 12 and share BioFD's value.
        /// </summary>
        [Description("BioFD")]
        BioFD = 12,
        [Description("GeoF")]
        GeoF = 13,
        [Description("EP-Limited")]
        EPLT = 14,
        [Description("MiTS-Custom")]
        MiTScustom= 15,
    }
}
