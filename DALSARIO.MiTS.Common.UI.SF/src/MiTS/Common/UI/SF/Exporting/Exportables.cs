using DALSARIO.Library.ActionsManager;
using DALSARIO.MiTS.Common.VM;
using DALSARIO.MiTS.Common.VM.Exporting;
using DALSARIO.MiTS.Common.VM.Tabs;
using Syncfusion.Windows.Controls.Grid;

namespace DALSARIO.MiTS.Common.UI.SF.Exporting
{
}
