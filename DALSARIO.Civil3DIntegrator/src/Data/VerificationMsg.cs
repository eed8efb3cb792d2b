/*
 * Defines the enums shared by sync and verification code: the kind of Civil 3D entity involved,
 * the sync direction for utility networks, and the numeric codes of verification messages.
 */
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Data;
using System.ComponentModel;

namespace DALSARIO.Civil3DIntegrator.Data
{
    /// <summary>
    /// Others is the first member, so it is the value 0 that an unset field of this type holds.
    /// </summary>
    public enum CivilEntityType
    {
        Others,
        Drainage,
        Sewage,
        WaterRet,
        Surface,
        Platform
    }

    /// <summary>
    ///   Utility network synchronization mode.
    /// </summary>
    public enum SyncMode
    {
        /// <summary>
        /// NoSync is value 0, the default for an unset SyncMode.
        /// </summary>
        [Description("No syncronization")]
        NoSync,

        /// <summary>
        ///   Synchronize MiTS objects to Civil-3D.
        /// </summary>
        [Description("CAD Sync")]
        CAD,

        /// <summary>
        ///   Synchronize Civil-3D objects to MiTS.
        /// </summary>
        [Description("Civil Sync")]
        Civil
    }


    /// <summary>
    /// Each code has an explicit value from 1000 to 1032, so inserting a member elsewhere never
    /// shifts existing numbers. A new code gets the next free value.
    /// </summary>
    public enum VerificationTypeEnum
    {
        EPipeTypeMapping = 1000,
        EWaterPipeNotInCatalog = 1001,
        EPressureFittingDontFit = 1002,
        WPressureFittingDontUpdate = 1003,
        IPressurePipeNotUpdate = 1004,
        IPressurePipeHydrantNotDefine = 1005,
        EPressurePipeDiameterUpdateFail = 1006,
        IPartFamilyNotExist = 1007,
        EPartSizeNotExist = 1008,
        WDimensionNotExist = 1009,
        WCurvePipe = 1010,
        EPlatformSyncError = 1011,
        IPlatformSyncIncomplete = 1012,
        ESurfaceRebuildError = 1013,
        ICADFileMissing = 1014,
        EMappingTypeNotSupported = 1015,
        EDuplicatedNetworkMapping = 1016,
        ENetworkMappingNotDefined = 1017,
        ERunningNetworkNotSeparated = 1018,
        EOrphanNode = 1019,
        EDuplicatedMark = 1020,
        IPipeUnableCivilSync = 1021,
        EPartShapeInconsistent = 1022,
        EPipeDisconnect = 1023,
        EPartFamilyNotExist = 1024,
        EPartCatalogCorrupted = 1025,
        ESurfaceMappingNotDefined = 1026,
        ESurfaceMappingDuplicatedDefinition = 1027,
        EPlatformMappingNotDefined = 1028,
        W3DViewOldVersion = 1029,
        WPlatformNotFullySync = 1030,
        ESurfaceDeleted = 1031,
        AutoCADError = 1032,
    }
}
