/*
 * Code-behind for a status bar control, plus two one-way converters that turn a State into a color
 * brush and into a message. Once the control has a DataContext, it keeps it when that context is
 * set to null. Its button click sets the view model's snapping scale from the clicked element's
 * int DataContext.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;
using DALSARIO.MiTS.Common.VM;
using DALSARIO.Protection;

namespace DALSARIO.MiTS.Common.UI.SF.StatusBar
{
    /// <summary>
    /// Interaction logic for StatusBar.xaml
    /// </summary>
    public partial class StatusBar 
    {
        public StatusBar()
        {
            InitializeComponent();
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            // When DataContext changes from a value to null, the old value is put back. Putting it
            // back fires this handler again with a non-null new value, so the handler does not
            // loop.
            if (e.Property.Name == "DataContext" && e.OldValue != null && e.NewValue == null)
            {
                DataContext = e.OldValue;
            }
        }  

        private void RibbonButton_Click(object sender, RoutedEventArgs e)
        {
            // Clicks are ignored unless the control holds a StatusBarVM and the sender's
            // DataContext is an int; a button whose DataContext is 10 sets SnappingScale to 10.
            if (!(DataContext is StatusBarVM statusBarVm) || !(sender is FrameworkElement button))
                return;
            if (!(button.DataContext is int scale))
                return;
            statusBarVm.SnappingScale = scale;
        }
    }

    public class StatusConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any value other than a State, including null, throws NotSupportedException.
            if (!(value is State state))
                throw new NotSupportedException();

            return new SolidColorBrush(GetColor(state));
        }

        /// <summary>
        /// Yes maps to green, Fail to red and Waiting to orange; any other State throws.
        /// </summary>
        private static Color GetColor(State value)
        {
            switch (value)
            {
                case State.Yes: return Colors.Green;
                case State.Fail: return Colors.Red;
                case State.Waiting: return Colors.Orange;
                default: throw new NotSupportedException();
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Conversion back is not supported, so only one-way bindings can use this converter.
            throw new NotImplementedException();
        }
    }

    public class StatusTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Accepts only State values and maps each of the three known states to a message;
            // anything else throws NotSupportedException.
            if (!(value is State state))
                throw new NotSupportedException();

            switch (state)
            {
                case State.Yes: return "Hardlock OK";
                case State.Fail: return "No suitable hardlock detected";
                case State.Waiting: return "Attempting to detect suitable hardlock...";
                default: throw new NotSupportedException();
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
