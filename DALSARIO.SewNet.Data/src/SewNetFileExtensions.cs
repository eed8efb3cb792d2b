/*
 * Registers sew2 as the project file extension and sew as the legacy one, passing both to the base
 * class.
 */
using DALSARIO.MiTS.Common.Data;

namespace DALSARIO.SewNet.Data
{
    public class SewNetFileExtensions : FileExtensionsWithLegacy
    {
        public const string LegacyExtension = "sew";
        public const string SewNetProjectFileExtension = "sew2";
        
        public SewNetFileExtensions() : base(SewNetProjectFileExtension, LegacyExtension) { }
    }
}
