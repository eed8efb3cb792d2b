/*
 * Maps a verification Level to an icon loaded from this assembly's embedded resources for one-way
 * WPF binding. Any other level is returned unchanged, and ConvertBack throws.
 */
using static DALSARIO.Civil3DIntegrator.Data.VerificationOutput;
using System;
using System.Globalization;
using System.IO;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace DALSARIO.Civil3DIntegrator.Converters
{
    public class ImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unboxing throws if the bound value is not a Level, including null.
            Level level = (Level)value;
            if (level == Level.Error)
                return PngImageSource("DALSARIO.Civil3DIntegrator.Resources.error_icon.png");
            if (level == Level.Warning)
                return PngImageSource("DALSARIO.Civil3DIntegrator.Resources.warning_icon.ico");
            if (level == Level.Info)
                return PngImageSource("DALSARIO.Civil3DIntegrator.Resources.Information-icon.png");

            return level;
        }

        private ImageSource PngImageSource(string embeddedPath)
        {
            // The name must match the full manifest resource name exactly, with namespace and
            // folder joined by dots.
            return BitmapFrame.Create( //I am using BitmapFrame here, but you can use the BitmapImage also.       
                                        GetType().Assembly.GetManifestResourceStream(embeddedPath)); //The stream loads the embedded image.
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
