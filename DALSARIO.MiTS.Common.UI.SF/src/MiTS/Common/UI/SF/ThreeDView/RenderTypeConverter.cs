using DALSARIO.MiTS.Common.VM.ThreeDView;
using System.Windows.Data;

namespace DALSARIO.MiTS.Common.UI.SF.ThreeDView {
    public partial class RenderTypeConverter : IValueConverter {

    }
}
