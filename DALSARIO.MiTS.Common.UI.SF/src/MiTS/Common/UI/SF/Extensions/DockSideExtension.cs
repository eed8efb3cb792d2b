using System;
using DALSARIO.MiTS.Common.VM.WpfUtilities.Docking;

namespace DALSARIO.MiTS.Common.UI.SF.Extensions
{
    public static class DockSideExtension
    {
        /// <summary>The docking manager's side of the same name; Tabbed, Right and Bottom all exist there.</summary>
        public static Syncfusion.Windows.Tools.Controls.DockSide ConvertSide(this DockSide side) =>
            (Syncfusion.Windows.Tools.Controls.DockSide)Enum.Parse(typeof(Syncfusion.Windows.Tools.Controls.DockSide), side.ToString());
    }
}
