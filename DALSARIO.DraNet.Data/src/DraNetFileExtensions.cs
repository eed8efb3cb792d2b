/*
 * Hands the current project file extension and the older legacy extension to the base class, with
 * the current one first.
 */
using DALSARIO.MiTS.Common.Data;

namespace DALSARIO.DraNet.Data
{
    public class DraNetFileExtensions : FileExtensionsWithLegacy
    {
        public const string LegacyExtension = "dra";
        public const string DraNetProjectFileExtension = "dra2";

        public DraNetFileExtensions()
            : base(DraNetProjectFileExtension, LegacyExtension)
        {
        }
    }
}
