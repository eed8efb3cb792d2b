/*
 * Three output containers: key plan, textual report and Excel report.
 */
using DALSARIO.MiTS.Common.VM.Tabs;

namespace DALSARIO.Networks.VM.Results
{
    public interface IOutputTabs
    {
        OutputVMContainer KeyPlan { get; }

        OutputVMContainer TextualReport { get; }

        OutputVMContainer ExcelReport { get; }
    }
}
