using DALSARIO.MiTS.Common.VM.Tabs;
using DALSARIO.MiTS.Common.VM.Tabs.Print;

namespace DALSARIO.MiTS.Common.VM.Charts
{
    /// <summary>
    /// interface definiton for any ViewModel of a Graph tab
    /// </summary>
    public interface IGraphVM
        : IPrintableExportable {

        /// <summary>
        /// Header of the tab
        /// </summary>
        string Header { get; }
    }
}
