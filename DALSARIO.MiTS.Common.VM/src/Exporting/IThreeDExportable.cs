using DALSARIO.Utilities.Logs;
using System.Collections.Generic;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.VM.ThreeDView;

namespace DALSARIO.MiTS.Common.VM.Exporting
{
    /// <summary>
    /// Interface definton for exporting a 3d files
    /// </summary>
    public partial interface IThreeDExportable
    {
        IEnumerable<FeatureVM> Features { get; }
        /// <summary>
        /// VM is untyped, so exporters must cast it to the view model type they expect.
        /// </summary>
        object VM { get; }
        ILogger Logger { get; }
    }
}
