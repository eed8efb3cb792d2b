namespace DALSARIO.Utilities
{
    /// <summary>
    /// Converts colours between Windows Forms (System.Drawing) and WPF (System.Windows.Media),
    /// alpha included.
    /// </summary>
    public static class ColorConversion
    {
        public static System.Windows.Media.Color ToMediaColor(this System.Drawing.Color color)
            => System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B);

        public static System.Drawing.Color ToSystemColor(this System.Windows.Media.Color color)
            => System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
    }
}
