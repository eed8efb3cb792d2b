using System.Windows;
using System.Windows.Controls;

namespace DALSARIO.MiTS.Common.UI.SF.WpfUtilities.RegisteredProperties
{
    /// <summary>
    /// Lets a password box be bound: with BindPassword set, BoundPassword follows what is typed
    /// and the box shows what BoundPassword is set to.
    /// </summary>
    public static class PasswordBoxAssistant
    {
        /// <summary>
        /// The default is an empty string, so an unset binding never puts null into the box.
        /// </summary>
        public static readonly DependencyProperty BoundPasswordProperty =
            DependencyProperty.RegisterAttached("BoundPassword", typeof(string), typeof(PasswordBoxAssistant),
                new FrameworkPropertyMetadata(string.Empty, OnBoundPasswordChanged));

        public static readonly DependencyProperty BindPasswordProperty =
            DependencyProperty.RegisterAttached("BindPassword", typeof(bool), typeof(PasswordBoxAssistant),
                new PropertyMetadata(false, OnBindPasswordChanged));

        /// <summary>
        /// This private flag is true while the typed text is copied to BoundPassword.
        /// OnBoundPasswordChanged then does not write it back into the box.
        /// </summary>
        private static readonly DependencyProperty UpdatingPasswordProperty =
            DependencyProperty.RegisterAttached("UpdatingPassword", typeof(bool), typeof(PasswordBoxAssistant));

        private static void OnBoundPasswordChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Values are pushed into the box only when it is a PasswordBox with BindPassword on
            // and the change did not come from the box itself.
            if (!(d is PasswordBox box) || !GetBindPassword(box) || (bool)box.GetValue(UpdatingPasswordProperty)) return;
            // The handler is detached while Password is set, so the box's own PasswordChanged does
            // not copy the value straight back.
            box.PasswordChanged -= HandlePasswordChanged;
            // A null bound value clears the box.
            box.Password = (string)e.NewValue ?? string.Empty;
            box.PasswordChanged += HandlePasswordChanged;
        }

        private static void OnBindPasswordChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is PasswordBox box)) return;
            // The handler is detached when the old value was true and attached when the new one
            // is, so it is never attached twice.
            if ((bool)e.OldValue) box.PasswordChanged -= HandlePasswordChanged;
            if ((bool)e.NewValue) box.PasswordChanged += HandlePasswordChanged;
        }

        private static void HandlePasswordChanged(object sender, RoutedEventArgs e)
        {
            var box = (PasswordBox)sender;
            box.SetValue(UpdatingPasswordProperty, true);
            SetBoundPassword(box, box.Password);
            box.SetValue(UpdatingPasswordProperty, false);
        }

        public static void SetBindPassword(DependencyObject dp, bool value) => dp.SetValue(BindPasswordProperty, value);
        public static bool GetBindPassword(DependencyObject dp) => (bool)dp.GetValue(BindPasswordProperty);
        public static string GetBoundPassword(DependencyObject dp) => (string)dp.GetValue(BoundPasswordProperty);
        public static void SetBoundPassword(DependencyObject dp, string value) => dp.SetValue(BoundPasswordProperty, value);
    }
}
