// Stand-in for the devDept Eyeshot Windows Forms viewport (devDept.Eyeshot.ViewportLayout): a plain
// control with no 3D view. Nothing is rendered, so a raster export is a blank picture of the
// control's size in the requested image format.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace devDept.Eyeshot
{
    public partial class ViewportLayout : UserControl
    {
        public void WriteToFileRaster(int scaleFactor, string fileName, ImageFormat imageFormat, bool transparentBackground, bool useWhiteBackground)
        {
            using (var bitmap = new Bitmap(Math.Max(1, Width * scaleFactor), Math.Max(1, Height * scaleFactor)))
            {
                using (var graphics = System.Drawing.Graphics.FromImage(bitmap))
                {
                    graphics.Clear(useWhiteBackground ? Color.White : BackColor);
                }
                bitmap.Save(fileName, imageFormat);
            }
        }
    }
}
