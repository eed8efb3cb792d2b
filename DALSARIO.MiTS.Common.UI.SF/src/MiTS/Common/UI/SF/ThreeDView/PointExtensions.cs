namespace DALSARIO.MiTS.Common.UI.SF.ThreeDView
{
    public static class PointExtensions
    {
        /// <summary>The WPF point as a drawing point, rounded to whole pixels.</summary>
        public static System.Drawing.Point ConvertPoint(this System.Windows.Point point) =>
            new System.Drawing.Point((int)System.Math.Round(point.X), (int)System.Math.Round(point.Y));
    }
}
