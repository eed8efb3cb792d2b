using System.Windows.Controls;
using System.Windows.Input;
using Color = System.Windows.Media.Color;

namespace DALSARIO.MiTS.Common.UI.SF
{
    /// <summary>
    /// Interaktionslogik für ColorEditor.xaml
    /// </summary>
    public partial class ColorEditor : UserControl
    {
        public ColorEditor()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Alpha is forced to 255 on the way in and only RGB is written back, so any transparency
        /// in the colour is lost.
        /// </summary>
        private void Grid_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // The cast throws if the grid's DataContext is not a ColorVM; a null DataContext just
            // returns.
            var datacontext = (VM.Various.ColorVM)((Grid)sender).DataContext;
            if (datacontext == null) return;
            var c = datacontext.Color;
            using (var dialog = new System.Windows.Forms.ColorDialog())
            {
                dialog.Color = System.Drawing.Color.FromArgb(255, c.R, c.G, c.B);
                dialog.AllowFullOpen = true;
                if (System.Windows.Forms.DialogResult.OK == dialog.ShowDialog())
                {
                    datacontext.Color = Color.FromRgb(dialog.Color.R, dialog.Color.G, dialog.Color.B);
                }
            }
        }
    }
}
