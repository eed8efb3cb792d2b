namespace DALSARIO.Protection.Hardlock
{
    /// <summary>
    /// The apps that a licence can grant. A dongle names them by module (MiTS...), a licence file
    /// by letter (App_MiTS_x); both names of one app share its value, which is also the app's
    /// module ID on a Sense5 licence and its bit in an AppSelection.
    /// </summary>
    public enum AppEnum
    {
        MiTS = 0,
        MiTSDranet = 1,
        MiTSEW3D = 2,
        MiTSLoopWin = 3,
        MiTSPondCAD = 4,
        MiTSRoad = 5,
        MiTSSewnet = 6,
        MiTSXFeature = 7,

        App_Generic = MiTS,
        App_MiTS_D = MiTSDranet,
        App_MiTS_E = MiTSEW3D,
        App_MiTS_L = MiTSLoopWin,
        App_MiTS_P = MiTSPondCAD,
        App_MiTS_R = MiTSRoad,
        App_MiTS_S = MiTSSewnet,
        APP_MiTS_X = MiTSXFeature
    }
}
