using System.ComponentModel;

namespace DALSARIO.EW3D.EWEngine.Calc
{
    /// <summary>
    /// The Description text is the message shown to the user, and the two convex hull codes ask for
    /// more survey coverage, because Z outside the survey hull comes from extrapolation.
    /// </summary>
    public enum AnalysisStatus
    {
        [Description("Success")]
        Success,

        /// <summary>
        /// Auto Slope is outside the convex hull, please enlarge the surveyor point area so that the interpolation can be done more accurately
        /// </summary>
        [Description("Auto slope is outside the convex hull, please enlarge the surveyor point area so that the interpolation can be done more accurately")]
        AutoSlopeOutsideConvexHull,

        [Description("Not run")]
        NotRun,

        /// <summary>
        /// Platform is outside the convex hull, please enlarge the surveyor point area so that the interpolation can be done more accurately
        /// </summary>
        [Description("Platform is outside the convex hull, please enlarge the surveyor point area so that the interpolation can be done more accurately")]
        PlatformOutsideConvexHull
    }
}
