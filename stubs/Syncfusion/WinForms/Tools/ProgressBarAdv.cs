// Stand-in for the Syncfusion Windows Forms progress bar (Syncfusion.Windows.Forms.Tools.ProgressBarAdv):
// a plain control that keeps its value; nothing is drawn.
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Tools
{
    public class ProgressBarAdv : Control
    {
        public int Value { get; set; }
    }
}
