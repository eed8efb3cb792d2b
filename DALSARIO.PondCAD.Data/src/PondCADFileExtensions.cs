/*
 * Uses "pondcad2" as the current file extension and "pcad" as the legacy one.
 */
using DALSARIO.MiTS.Common.Data;

namespace DALSARIO.PondCAD.Data
{
    public class PondCADFileExtensions : FileExtensionsWithLegacy
    {
        public const string LegacyExtension = "pcad";
        public const string PondCADExtensions = "pondcad2";

        public PondCADFileExtensions() : base(PondCADExtensions, LegacyExtension)
        {
        }
    }

}
