/*
 * Code-behind for the numeric cell editor control, declaring the dependency properties the
 * renderer binds to the cell value. Value binds two-way by default, so bindings need no explicit
 * mode to write edits back. IsReadonly and IsEditingEnabled default to false and Edit to null.
 * DecimalDigits starts at 15 until the renderer copies the digit count from a style's number
 * format.
 */
using DALSARIO.MiTS.Common.UI.SF.WpfUtilities;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs.SpreadInput.CustomCellTypes {
    /// <summary>
    /// Interaction logic for ModalNumberEditor.xaml
    /// </summary>
    public partial class ModalNumberEditor  {
        /// <summary>
        /// Readonly
        /// </summary>
        public static readonly DependencyProperty IsReadonlyProperty = DependencyProperty.Register("IsReadonly", typeof(bool), typeof(ModalNumberEditor));
        /// <summary>
        /// 수정가능 여부
        /// </summary>
        public static readonly DependencyProperty IsEditingEnabledProperty = DependencyProperty.Register("IsEditingEnabled", typeof(bool), typeof(ModalNumberEditor));
        /// <summary>
        /// Value
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(double), typeof(ModalNumberEditor), 
            new FrameworkPropertyMetadata(0d, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        /// <summary>
        /// Edit
        /// </summary>
        public static readonly DependencyProperty EditProperty = DependencyProperty.Register("Edit", typeof(ICommand), typeof(ModalNumberEditor));
        /// <summary>
        /// DecimalDigits
        /// </summary>
        public static readonly DependencyProperty DecimalDigitsProperty = DependencyProperty.Register("DecimalDigits", typeof(int), typeof(ModalNumberEditor), 
            new PropertyMetadata(15));
        /// <summary>
        /// Readonly
        /// </summary>
        public bool IsReadonly {
            get => (bool)GetValue(IsReadonlyProperty);
            set => SetValue(IsReadonlyProperty, value);
        }
        /// <summary>
        /// 수정가능 여부
        /// </summary>
        public bool IsEditingEnabled {
            // The renderer sets this to true only for the current cell while the grid is editing,
            // and to false for every other cell.
            get => (bool)GetValue(IsEditingEnabledProperty);
            set => SetValue(IsEditingEnabledProperty, value);
        }
        /// <summary>
        /// Value
        /// </summary>
        public double Value {
            // These wrappers only read and write the dependency properties. Bindings and SetValue
            // calls bypass them, so logic added here would not run for bound updates.
            get => (double)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }
        /// <summary>
        /// Edit
        /// </summary>
        public ICommand Edit {
            get => (ICommand)GetValue(EditProperty);
            set => SetValue(EditProperty, value);
        }
        /// <summary>
        /// DecimalDigits
        /// </summary>
        public int DecimalDigits {
            get => (int)GetValue(DecimalDigitsProperty);
            set => SetValue(DecimalDigitsProperty, value);
        }

        public ModalNumberEditor() {
            InitializeComponent();
        }
    }
}
