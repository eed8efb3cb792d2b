/*
 * Wraps a Windows Forms mouse event as WPF button states plus a model location supplied by the
 * caller. Only the single button named in input.Button is marked Pressed; combined or absent
 * buttons leave all three states at their default, Released.
 */
using DALSARIO.Geometry;
using System.Windows.Forms;
using System.Windows.Input;

namespace DALSARIO.MiTS.Common.UI.SF.Input
{
    public class vdMouseEventArgs
    {
        public vdMouseEventArgs(System.Windows.Forms.MouseEventArgs input, PointD vdLocation)
        {
            this.Location = vdLocation;
            if (input.Button == MouseButtons.Left)
                this.LeftButton = MouseButtonState.Pressed;
            else if (input.Button == MouseButtons.Right)
                this.RightButton = MouseButtonState.Pressed;
            else if (input.Button == MouseButtons.Middle)
                this.MiddleButton = MouseButtonState.Pressed;
        }

        public MouseButtonState LeftButton { get; }
        public MouseButtonState RightButton { get; }
        public MouseButtonState MiddleButton { get; }
        public PointD Location { get; }
    }
}
