/*
 * Defines the project file extensions: "mits2" as the main one and "MiTS" as the legacy one, both
 * passed to the base class. It also adds "mc" as the integrator extension and extends the
 * known-extension list with every module's extensions.
 */
using DALSARIO.DraNet.Data;
using DALSARIO.EW3D.Data;
using DALSARIO.LoopWin.Data;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.PondCAD.Data;
using DALSARIO.Road.Data;
using DALSARIO.SewNet.Data;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.MiTS.Data
{
    public class MiTSFileExtensions : FileExtensionsWithLegacy
    {
        public const string MiTSProjectFileExtension = "mits2";
        public const string LegacyExtension = "MiTS";

        public MiTSFileExtensions() : base(MiTSProjectFileExtension, LegacyExtension)
        {
        }

        public override IEnumerable<FileExtension> IntegratorExtension
        {
            get
            {
                yield return new FileExtension("mc");
            }
        }

        /// <summary>
        /// Recomputed on each access. It lists the base extensions followed by those of the road,
        /// earthwork, drainage, LoopWin, sewer and pond modules, in that order, with no duplicate
        /// removal.
        /// </summary>
        public override IEnumerable<FileExtension> AllKnownExtensions => 
            base.AllKnownExtensions.Concat(new RoadFileExtensions().AllKnownExtensions).Concat(new EW3DFileExtensions().AllKnownExtensions).
                    Concat(new DraNetFileExtensions().AllKnownExtensions).Concat(new LoopWinFileExtensions().AllKnownExtensions).Concat(new SewNetFileExtensions().AllKnownExtensions).Concat(new PondCADFileExtensions().AllKnownExtensions);
    }
}
