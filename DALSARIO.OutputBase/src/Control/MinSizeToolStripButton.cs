/*
 * Makes a toolbar button that never shrinks below MinSize.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;

namespace DALSARIO.OutputBase.Control
{
    public class MinSizeToolStripButton : ToolStripButton
    {
        public Size MinSize { get; set; }
     
        public override Size GetPreferredSize(Size constrainingSize)
        {
            Size preferredSize = base.GetPreferredSize(constrainingSize);
            // Each dimension is raised to its minimum on its own.
            return new Size(
                Math.Max(preferredSize.Width, MinSize.Width),
                Math.Max(preferredSize.Height, MinSize.Height));
        }
    }
}
