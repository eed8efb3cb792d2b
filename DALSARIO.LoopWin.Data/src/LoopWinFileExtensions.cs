/*
 * Declares the current LoopWin project file extension and the legacy one, passing both to the base
 * handler.
 */
using DALSARIO.MiTS.Common.Data;

namespace DALSARIO.LoopWin.Data
{
    public class LoopWinFileExtensions : FileExtensionsWithLegacy
    {
        public const string LegacyExtension = "lpw";

        public const string LoopWinProjectFileExtension = "lpw2";

        public LoopWinFileExtensions() : base(LoopWinProjectFileExtension, LegacyExtension)
        {
        }
    }
}
