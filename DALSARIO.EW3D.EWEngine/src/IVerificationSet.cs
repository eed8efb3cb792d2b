using DALSARIO.EW3D.EWData;
using DALSARIO.Geometry;

namespace DALSARIO.EW3D.EWEngine
{
    /// <summary>
    /// Provides methods to analyse and verify the mesh logic / user input
    /// </summary>
    internal interface IVerificationSet
    {
        /// <summary>
        /// Holds the first reason verification failed, or OK; it is read after Verify.
        /// </summary>
        VerificationEnum VerifyResult { get; }

        /// <summary>
        /// Msg based on the state (why platform is not verified, etc)
        /// </summary>
        string VerifyStatus { get; }

        /// <summary>
        /// run the verification usage
        /// </summary>
        void Verify();
    }

    /// <summary>
    /// The order of the members sets their integer values, so add new codes at the end to keep
    /// existing stored or compared values valid.
    /// </summary>
    public enum VerificationEnum
    {
        /// <summary>
        /// All good
        /// </summary>
        OK,
        /// <summary>
        /// The platform is placed outside the boundary
        /// </summary>
        PlatformOverlapBoundary,

        /// <summary>
        /// Platform Gradient can be too small or negative
        /// </summary>
        GradientTooSteep,

        /// <summary>
        /// Platform overlap one another, can be partially overlapped or fully enclosed within the boundary
        /// </summary>
        PlatformOverlapOneAnother,

        /// <summary>
        /// Platform is incomplete (no platform overlap boundary)
        /// </summary>
        IncompletePlatform,

        /// <summary>
        /// Incomplete Boundary 
        /// </summary>
        IncompleteBoundary,

        /// <summary>
        /// Surveyor Points are outside the boundary 
        /// </summary>
        PlatformOutsideSurveyorPoint,

        /// <summary>
        /// Platform contains duplicated point
        /// </summary>
        PlatformContainsDuplicatedPoint,

        /// <summary>
        /// Boundary contains duplicated point
        /// </summary>
        BoundaryContainsDuplicatedPoint,

        /// <summary>
        /// Platform is twisted, and self intersected, there exists a line which intersects the polygon somehow
        /// </summary>
        SelfIntersectedPlatform,

        /// <summary>
        /// Incompleted Delineation
        /// </summary>
        NoAutoBalance,
        
        /// <summary>
        /// There should exist at least 3 surveyor points
        /// </summary>
        NoSurveyorPoints,

        /// <summary>
        /// Platform is invalid because it does not have more than 3 points or is a line
        /// </summary>
        InvalidPlatform,

        /// <summary>
        /// Boundaries Overlap each other
        /// </summary>
        BoundaryOverlapOneAnother
    }
}
