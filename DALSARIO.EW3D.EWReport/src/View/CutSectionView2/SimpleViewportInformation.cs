/*
 * Describes a cut section viewport by its centre, size and mark string, reading the scale through
 * from the paper settings and using no rotation.
 */
namespace DALSARIO.EW3D.EWReport.View.CutSectionView2
{
    using System.Collections.Generic;

    using DALSARIO.Geometry;

    public class SimpleViewportInformation : IViewportInformation
    {
        public SimpleViewportInformation(
            PointD center,
            double width,
            double height,
            PaperSettingInfo paperSettings,
            string mark)
        {
            this.DrawingCenter = center;
            this.Width = width;
            this.Height = height;
            this.PaperSettings = paperSettings;
            this.Mark = mark;
        }

        public PointD DrawingCenter { get; set; }

        public double Height { get; set; }

        public double Width { get; set; }

        public PaperSettingInfo PaperSettings { get; }

        public string Mark { get; set; }

        /// <summary>
        /// Read from the paper settings on each access, so a later change to their Scale shows
        /// here; reading it with null PaperSettings throws.
        /// </summary>
        public PointD Scale => this.PaperSettings.Scale;

        public PointD RotateDir => PointD.Empty;

        public override string ToString()
        {
            // Gives a comma-separated line of mark, height, width, centre X and Y, scale X and Y
            // and rotation X and Y, each number with at most two decimals, e.g. 12.5 prints "12.5"
            // and 3 prints "3"; the current culture decides the decimal separator.
            var info = new List<string>
                           {
                               this.Mark,
                               this.Height.ToString("0.##"),
                               this.Width.ToString("0.##"),
                               this.DrawingCenter.X.ToString("0.##"),
                               this.DrawingCenter.Y.ToString("0.##"),
                               this.Scale.X.ToString("0.##"),
                               this.Scale.Y.ToString("0.##"),
                               this.RotateDir.X.ToString("0.##"),
                               this.RotateDir.Y.ToString("0.##")
                           };

            return string.Join(",", info);
        }
    }
}
