using System.Windows;
using System.Windows.Controls;

namespace DALSARIO.MiTS.Common.UI.SF.WpfUtilities
{
    public partial class DropDownButton : ContentControl
    {
        /// <summary>
        /// This defaults to false. No metadata is given, so bindings to it are not two-way by
        /// default.
        /// </summary>
        public bool IsDropDownOpen
        {
            get { return (bool)GetValue(IsDropDownOpenProperty); }
            set { SetValue(IsDropDownOpenProperty, value); }
        }

        // Using a DependencyProperty as the backing store for IsDropDownOpen.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty IsDropDownOpenProperty =
            DependencyProperty.Register("IsDropDownOpen", typeof(bool), typeof(DropDownButton));

        public DropDownButton()
        {
            InitializeComponent();
        }
    }
}
