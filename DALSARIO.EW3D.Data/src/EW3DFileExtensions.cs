/*
 * Names the project file extension and the legacy extension, handing both to the base type, and
 * adds a platform extension.
 */
using DALSARIO.MiTS.Common.Data;

namespace DALSARIO.EW3D.Data
{
    public class EW3DFileExtensions : FileExtensionsWithLegacy
    {
        public const string LegacyExtension = "ew3d";
        public const string EW3DProjectFileExtension = "m2ew";
        public const string PlatformExtension = "ewPlatform";
        public EW3DFileExtensions() : base(EW3DProjectFileExtension,LegacyExtension) {}
    }
}
