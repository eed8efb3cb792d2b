using System;
using System.Windows;
using System.Windows.Interop;
using DALSARIO.MiTS.Common.UI.SF.WpfUtilities;
using DALSARIO.MiTS.Common.VM;
using Syncfusion.Windows.Shared;
using Form = System.Windows.Forms.Form;
using ParentWindow = System.Windows.Window;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;

namespace DALSARIO.MiTS.Common.UI.SF
{
    /// <summary>
    /// Interaction logic for Dialog.xaml
    /// </summary>
    public partial class Dialog : ChromelessWindow
    {
        /// <summary>
        /// The left when opened
        /// </summary>
        private double _left = double.NaN;

        /// <summary>
        /// The top when opened
        /// </summary>
        private double _top;

        /// <summary>
        /// The width when opened
        /// </summary>
        private double _width;

        /// <summary>
        /// The height when opened
        /// </summary>
        private double _height;

        public Dialog()
        {
            InitializeComponent();
            DataContextChanged += DialogPresenterDataContextChanged;
            Closing += OnClosing;
        }


        /// <summary>
        /// Width is capped at 90% of the screen holding the owner, or this window if there is no
        /// owner. For example, a 1920-wide screen gives 1728.
        /// </summary>
        private void DialogPresenterDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is IDialogVM dialogSpec)
            {
                // Subscribed here and removed again in OnClosing.
                dialogSpec.RequestCloseDialog += OnRequestClose;

                Width = dialogSpec.Width;
                Height = dialogSpec.Height;

                // To restrict to size of screen
                var owner = Owner ?? this;
                WindowInteropHelper helper = new WindowInteropHelper(owner);
                var screen = System.Windows.Forms.Screen.FromHandle(helper.Handle);

                MaxWidth = screen.Bounds.Width * 0.9;

                // Only CenterCursor dialogs get the extra size and position handling below.
                if (dialogSpec.StartupLocation != WindowStartupLocation.Manual) return;
                SizeChanged += OnSizeChanged;
                MouseEnter += OnMeMouseEnter;
                Loaded += OnLoaded;
            }
        }

        /// <summary>
        /// Re-enable the auto sizing
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Not used</param>
        private void OnMeMouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Runs once, because both handlers detach on the first mouse entry.
            SizeChanged -= OnSizeChanged;
            MouseEnter -= OnMeMouseEnter;
            // Content sizing keeps following height, but width is frozen at its current value. The
            // 90% cap is lifted so the user can widen the dialog.
            if (SizeToContent == SizeToContent.WidthAndHeight) SizeToContent = SizeToContent.Height;
            else if(SizeToContent == SizeToContent.Width) SizeToContent = SizeToContent.Manual;
            Width = ActualWidth;
            MaxWidth = double.PositiveInfinity;
        }

        /// <summary>
        /// Remember the window bounds once loaded
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Not used</param>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Detached so the opening bounds are recorded only once.
            Loaded -= OnLoaded;

            _left = Left;
            _top = Top;
            _width = Width;
            _height = Height;
        }

        /// <summary>
        /// Handle change size event
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event arguments</param>
        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
        }

        /// <summary>
        /// Close the dialog
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnRequestClose(object sender, RequestCloseEventArgs e)
        {
            // Setting the result and closing go through the window's dispatcher, since the request
            // comes from the view model.
            Dispatcher.Invoker(() =>
            {
                // Result keeps the outcome readable after the window has closed.
                DialogResult = Result = e.DialogResult;
                Close();
            });
        }

        /// <summary>
        /// The result of the dialog
        /// </summary>
        public bool? Result { get; private set; }

        /// <summary>
        /// Remove event handler when closing
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClosing(object sender, System.EventArgs e)
        {
            // Only the handler on the current DataContext is removed.
            if(DataContext is IDialogVM dialogSpec)
                dialogSpec.RequestCloseDialog -= OnRequestClose;
        }
    }


}
