/*
 * Turns toolbar view-model entries into Eyeshot toolbar buttons for the 3D view. A Button yields a
 * new ToolBarButton: its image is resolved through ResourceKeyConverter, its style follows
 * IsToggleMode, its Pushed state is bound two-way to IsPushed, and its clicks run the button's
 * command. A Separator yields a separator button, and any other value passes through unchanged.
 * Conversion runs one way only.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Interop;
using devDept.Eyeshot.Control;
using DALSARIO.MiTS.Common.VM.ThreeDView;
using DALSARIO.MiTS.Common.UI.SF.WpfUtilities;
using System.Windows;
using System.Windows.Media;

using Button = DALSARIO.MiTS.Common.VM.ThreeDView.Button;

namespace DALSARIO.MiTS.Common.UI.SF.ThreeDView;

public class ButtonConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is Button button)
        {
            var converter = new ResourceKeyConverter();
            var imgSource = converter.Convert(button.ImageSource, typeof(ImageSource), null, culture) as ImageSource;

            ToolBarButton.styleType styleType = button.IsToggleMode
                                                    ? ToolBarButton.styleType.ToggleButton
                                                    : ToolBarButton.styleType.PushButton;

            var result = new ToolBarButton(imgSource, button.Name, button.ToolTip, styleType, true, true);

            // UpdateSourceTrigger.PropertyChanged writes a toggle back to IsPushed at once, and
            // changes made in the view model push the button in turn.
            var bind = new Binding()
            {
                Source = button,
                Path = new PropertyPath(nameof(Button.IsPushed)),
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            };

            BindingOperations.SetBinding(result, ToolBarButton.PushedProperty, bind);

            // The command always receives a null parameter.
            result.Click += (o, e) => button.Command.Execute(null);

            return result;
        }

        if (value is Separator separator)
        {
            return new ToolBarButton(null, "Separator", "", ToolBarButton.styleType.Separator, true);
        }

        return value;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
