using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DALSARIO.Geometry;
using DALSARIO.VectorDrawUtilities.WinForm.Debug;
using DALSARIO.VectorDrawUtilities.WinForm.Dialogs;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.Control;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using Xunit;

namespace DALSARIO.VectorDrawUtilities.WinForm.Tests
{
    /// <summary>The DXF colour picker, the quick-plot window and the object-snap dialog service.</summary>
    public class DialogTests
    {
        /// <summary>
        /// Flattens the whole control tree depth first, each parent before its children, so nested
        /// swatches and buttons are found.
        /// </summary>
        private static IEnumerable<Control> All(Control parent)
            => parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));

        /// <summary>Opens the editor's colour dialog; once it shows, clicks the swatch of that index (if any), then the button.</summary>
        private static object PickWithEditor(object value, int swatch, string button)
        {
            // EditValue blocks inside a modal dialog, so a UI-thread timer, pumped by that
            // dialog's loop, polls every 50 ms until it is visible and then drives it.
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                var dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.Text == "Select Color");
                if (dialog == null) return;
                // Stopped before clicking so no later tick acts on the dialog a second time.
                timer.Stop();
                var panel = All(dialog).OfType<Panel>().FirstOrDefault(p => Equals(p.Tag, swatch));
                // OnClick is protected and a Panel has no PerformClick, so the swatch click is
                // raised through reflection.
                if (panel != null) typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(panel, new object[] { EventArgs.Empty });
                All(dialog).OfType<Button>().First(b => b.Text == button).PerformClick();
            };
            timer.Start();
            // The timer is disposed even when EditValue throws.
            try { return new DXFColorEditor().EditValue(null, null, value); }
            finally { timer.Dispose(); }
        }

        [Fact]
        public void TheColourPickerReturnsTheChosenIndexOrTheOldOneOnCancel()
        {
            Assert.Equal(UITypeEditorEditStyle.Modal, new DXFColorEditor().GetEditStyle(null));
            // With an old value of 7, Ok returns the clicked swatch (3, or 250 at the top of the
            // range); Cancel returns 7.
            Assert.Equal(3, PickWithEditor(7, 3, "Ok"));
            Assert.Equal(250, PickWithEditor(7, 250, "Ok"));
            Assert.Equal(7, PickWithEditor(7, 3, "Cancel"));
            // Index 0 has no swatch: the picker keeps no choice, and the editor keeps the old value.
            Assert.Equal(0, PickWithEditor(0, 0, "Ok"));
        }

        [Fact]
        public void TheEditorPaintsTheColourOfTheIndex()
        {
            using (var bitmap = new Bitmap(4, 4))
            using (var graphics = Graphics.FromImage(bitmap))
            {
                var editor = new DXFColorEditor();
                editor.PaintValue(new PaintValueEventArgs(null, 1, graphics, new Rectangle(0, 0, 4, 4)));
                // Index 1 paints pure red; the centre pixel (2,2) is sampled so edge drawing does
                // not matter.
                Assert.Equal(Color.FromArgb(255, 0, 0).ToArgb(), bitmap.GetPixel(2, 2).ToArgb());
                editor.PaintValue(new PaintValueEventArgs(null, 8, graphics, new Rectangle(0, 0, 4, 4)));
                Assert.Equal(Color.FromArgb(128, 128, 128).ToArgb(), bitmap.GetPixel(2, 2).ToArgb());
            }
        }

        [Fact]
        public void QuickPlotPutsTheShapesInItsDrawingAndFitsTheView()
        {
            using (var plot = new QuickPlot
            {
                Lines = new[] { new LineD(0, 0, 10, 0) },
                Points = new[] { new PointD(5, 5) },
                Polygons = new[] { new PolygonD(new PointD(0, 0), new PointD(2, 0), new PointD(2, 2)) },
            })
            {
                plot.Show();
                Application.DoEvents();
                var doc = ((VectorDrawBaseControl)plot.Controls[0]).ActiveDocument;

                var figures = doc.Model.Entities.ToList();
                Assert.Equal(new[] { typeof(vdLine), typeof(vdPoint), typeof(vdPolyline) }, figures.Select(f => f.GetType()));
                var outline = (vdPolyline)figures[2];
                Assert.Equal(3, outline.VertexList.Count);
                Assert.Equal(VdConstPlineFlag.PlFlagCLOSE, outline.Flag);
                Assert.Equal(Color.Purple.ToArgb(), outline.HatchProperties.FillColor.SystemColor.ToArgb());
                // The shapes span x 0..10 and y 0..5, so fitting the view puts its centre at (5,
                // 2.5).
                Assert.Equal((5.0, 2.5), (doc.ViewCenter.x, doc.ViewCenter.y));
            }

            // A plot with no shapes still opens and leaves its drawing empty.
            using (var empty = new QuickPlot())
            {
                empty.Show();
                Assert.Empty(((VectorDrawBaseControl)empty.Controls[0]).ActiveDocument.Model.Entities);
            }
        }

        [Fact]
        public void TheObjectSnapDialogServiceReportsACancelledDialogAsFalse()
        {
            Assert.False(new WinformOSnapDialogService { ParentControl = new Panel() }.Show(new vdDocument()));
        }
    }
}
