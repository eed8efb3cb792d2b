using System;
using System.Globalization;
using DALSARIO.MiTS.Common.Data.UserSettings;
using devDept.Eyeshot;

namespace DALSARIO.MiTS.Common.UI.SF.ThreeDView
{
    /// <summary>
    /// Turns the renderer chosen in the user settings into the 3D view's renderer and back, by
    /// name; any other value passes through unchanged.
    /// </summary>
    public partial class RenderTypeConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            value is ThreeD.RendererType type && Enum.TryParse(type.ToString(), out rendererType renderer) ? renderer : value;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            value is rendererType renderer && Enum.TryParse(renderer.ToString(), out ThreeD.RendererType type) ? type : value;
    }
}
