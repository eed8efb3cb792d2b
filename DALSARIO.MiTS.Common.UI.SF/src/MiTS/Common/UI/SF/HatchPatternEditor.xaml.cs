using System.Windows.Controls;
using System.Windows.Forms.Integration;
using VectorDraw.Professional.Dialogs;
using WindowsForms = System.Windows.Forms;

namespace DALSARIO.MiTS.Common.UI.SF
{
    /// <summary>
    /// Interaktionslogik für HatchPatternEditor.xaml
    /// </summary>
    public partial class HatchPatternEditor : UserControl
    {
        public HatchPatternEditor()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A temporary VectorDraw document supplies the pattern library for the picker and is
        /// disposed afterwards.
        /// </summary>
        private void Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            var vm = this.DataContext as VM.Various.HatchPatternVM;
            if (vm == null) return;
            using (var ctrl = new VectorDraw.Professional.Components.vdDocumentComponent())
            {
                var name = textBlock.Text;
                // The current text selects the initially highlighted pattern.
                var pattern = ctrl.Document.HatchPatterns.FindName(name);
                GetHatchPatternsDialog patternDialog = GetHatchPatternsDialog.Show(ctrl.Document, null, pattern);
                if (patternDialog.DialogResult == WindowsForms.DialogResult.OK)
                {
                    textBlock.Text = patternDialog.finalSelected.Name;
                    var converter = new HatchPatternConverter();
                    // A chosen name that is not an enum member makes ConvertBack throw.
                    vm.HatchPattern = (DALSARIO.Parameters.SolidEnum.HatchPattern) converter.ConvertBack(patternDialog.finalSelected.Name, typeof(HatchPatternConverter),
                        null, System.Globalization.CultureInfo.CurrentCulture);

                }
            }
        }
    }
}
