// Stand-in for Syncfusion Windows Forms controls (Syncfusion.Windows.Forms): the styled form and
// button are the plain Windows Forms ones.
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms
{
    public class Office2007Form : Form { }

    public class ButtonAdv : Button
    {
        public Syncfusion.Windows.Forms.Tools.ButtonTypes ButtonType { get; set; }
    }
}

namespace Syncfusion.Windows.Forms.Tools
{
    public enum ButtonTypes { Normal }
}
