using DALSARIO.MiTS.Common.VM.Tabs.Print;
using devDept.Eyeshot.Control;
using Syncfusion.UI.Xaml.Grid;
using Syncfusion.Windows.Controls.RichTextBoxAdv;
using VectorDraw.Professional.vdPrimaries;

namespace DALSARIO.MiTS.Common.UI.SF.Print
{
    /// <summary>Prints a drawing layout through its printer settings.</summary>
    public class VdLayoutPrinter : IPrinter
    {
        private readonly vdLayout _layout;

        public VdLayoutPrinter(vdLayout layout)
        {
            _layout = layout;
        }

        public void Print()
        {
            // Without a layout, nothing is printed; the other printers likewise do nothing for a
            // null control.
            if (_layout == null) return;
            // SetLayout and PrintExtents are called on the layout's printer before PrintOut, so
            // both are in effect when the job is sent.
            _layout.Printer.SetLayout(_layout);
            _layout.Printer.PrintExtents();
            _layout.Printer.PrintOut();
        }
    }

    /// <summary>Prints a report grid.</summary>
    public class SfDataGridPrinter : IPrinter
    {
        private readonly SfDataGrid _grid;

        public SfDataGridPrinter(SfDataGrid grid)
        {
            _grid = grid;
        }

        /// <summary>
        /// With a null grid this does nothing and does not throw.
        /// </summary>
        public void Print() => _grid?.Print();
    }

    /// <summary>Prints the document of a rich text box.</summary>
    public class RichTextBoxPrinter : IPrinter
    {
        private readonly SfRichTextBoxAdv _viewer;

        public RichTextBoxPrinter(SfRichTextBoxAdv viewer)
        {
            _viewer = viewer;
        }

        public void Print() => _viewer?.PrintDocument();
    }

    /// <summary>Prints the 3D view.</summary>
    public class EyeshotPrinter : IPrinter
    {
        private readonly Workspace _viewport;

        public EyeshotPrinter(Workspace viewport)
        {
            _viewport = viewport;
        }

        public void Print() => _viewport?.Print();
    }
}
