/*
 * Checks drawing and image exporters and several small helpers: the mapping from
 * DrawingFormatVersion to a VectorDraw output format and extension, the Eyeshot viewport export to
 * a picture, the drag states of WindowSelection, the row stacking of GeometriesByRow, and point
 * parsing by PointD2Converter. Each test builds its objects directly and checks the results with
 * asserts. The picture test writes into a temporary folder that its finally block deletes.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.OutputBase.Export;
using DALSARIO.OutputBase.TypeConverter;
using DALSARIO.OutputBase.View;
using DALSARIO.Parameters;
using DALSARIO.VectorDrawUtilities;
using DALSARIO.VectorDrawUtilities.WinForm;
using devDept.Eyeshot;
using VectorDraw.Professional.vdObjects;
using Xunit;

namespace DALSARIO.OutputBase.Tests
{
    /// <summary>Drawing and picture exports, and the small rules that views and dialogs use.</summary>
    public class RuleTests
    {
        /// <summary>
        /// Both exporter types get the same format and must report the same DefaultExt, so the
        /// extension follows the format rather than the exporter class.
        /// </summary>
        [Theory]
        [InlineData(DrawingFormatVersion.Dwg2013, VDHelper.VDOutputFileFormatEnum.DWG2013, ".dwg")]
        [InlineData(DrawingFormatVersion.Dxf2010, VDHelper.VDOutputFileFormatEnum.DXF2010, ".dxf")]
        public void DrawingVersionGivesTheExportFormatAndExtension(DrawingFormatVersion version, VDHelper.VDOutputFileFormatEnum format, string extension)
        {
            Assert.Equal(format, version.ToVdOutputFileFormat());
            Assert.Equal(extension, new VDDrawExporter(new vdDocument(), version.ToVdOutputFileFormat()).DefaultExt);
            Assert.Equal(extension, new VDrawExporter(new VDraw(), true, version.ToVdOutputFileFormat()).DefaultExt);
            // 99 is not a member of the enum, and the mapping must reject it instead of returning
            // some format.
            Assert.Throws<ArgumentOutOfRangeException>(() => ((DrawingFormatVersion)99).ToVdOutputFileFormat());
        }

        [Fact]
        public void ViewportIsSavedAsAPictureInTheDefaultFormat()
        {
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "ob-img-" + Guid.NewGuid())).FullName;
            try
            {
                var viewport = new ViewportLayout { Size = new Size(40, 30) };
                using (var exporter = new EyeshotExporter(viewport, true))
                {
                    // FilterExt is a dialog filter of name and pattern pairs; it must offer Jpeg
                    // and must leave out Emf.
                    Assert.Contains("Jpeg|*.Jpeg", exporter.FilterExt);
                    Assert.DoesNotContain("Emf", exporter.FilterExt);
                    // The extension is appended after the whole name, so the file is Plan.v2.Jpeg.
                    exporter.Export(dir, "Plan.v2");
                }

                using (var image = Image.FromFile(Path.Combine(dir, "Plan.v2.Jpeg")))
                {
                    // Comparing RawFormat GUIDs checks how the file is actually encoded, not just
                    // its extension.
                    Assert.Equal(ImageFormat.Jpeg.Guid, image.RawFormat.Guid);
                    // The picture keeps the viewport's size of 40 by 30 pixels.
                    Assert.Equal(new Size(40, 30), image.Size);
                }
                // After the export the viewport is disposed, so it cannot be reused.
                Assert.True(viewport.IsDisposed);
            }
            finally { Directory.Delete(dir, true); }
        }

        [Fact]
        public void WindowSelectionNeedsADragBeyondToleranceWithAnArea()
        {
            // A press and release at the same point is a click: no rectangle comes back, and the
            // state ends at EndDrag.
            var selection = new WindowSelection();
            selection.OnMouseDown(new PointD(10, 10));
            Assert.Null(selection.OnMouseUp(new PointD(10, 10), 5));
            Assert.Equal(WindowSelection.DragState.EndDrag, selection.State);

            selection.OnMouseDown(new PointD(10, 10));
            // A move of 2 units each way stays inside the tolerance of 5, so the drag has only
            // begun.
            selection.OnMouseMove(new PointD(12, 12), 5);
            Assert.Equal(WindowSelection.DragState.BeginDrag, selection.State);
            // A move of 20 along x with no change in y goes past the tolerance but encloses no
            // area, so releasing gives no rectangle and leaves the state at Dragging.
            selection.OnMouseMove(new PointD(30, 10), 5);
            Assert.Null(selection.OnMouseUp(new PointD(30, 10), 5));
            Assert.Equal(WindowSelection.DragState.Dragging, selection.State);

            // With no new press, the drag that is still running goes on from 10,10 to 0,40; the
            // move to the left sets RightToLeft, and the 10 by 30 area gives a rectangle on
            // release.
            selection.OnMouseMove(new PointD(0, 40), 5);
            Assert.True(selection.RightToLeft);
            var rect = selection.OnMouseUp(new PointD(0, 40), 5);
            Assert.NotNull(rect);
            Assert.Equal(WindowSelection.DragState.EndDrag, selection.State);
        }

        [Fact]
        public void TableRowsStackDownFromTheDatum()
        {
            var vdraw = new VDraw();
            var rows = new GeometriesByRow();
            rows.Add(1, vdraw.CreateLine(new PointD(0, 0), new PointD(0, 25)));
            rows.Add(2, vdraw.CreateLine(new PointD(0, 0), new PointD(0, 4)));

            // Row 1 is 25 high, so 100 minus 25 gives 75.
            Assert.Equal(75, rows.GetY(1, 100, 10));
            // A row lower than the minimum height takes the minimum.
            Assert.Equal(65, rows.GetY(2, 100, 10));
            // Row 3 has no geometry, so it takes the minimum height: 65 minus 10 gives 55.
            Assert.Equal(55, rows.GetY(3, 100, 10));

            var moved = rows.Process(100, 10).ToList();
            // Each line starts with its bottom at 0, so a top of Y plus its height shows that
            // Process moves its bottom to its row's Y: 75+25 and 65+4.
            Assert.Equal(new[] { 75.0 + 25, 65.0 + 4 }, moved.Select(g => g.BoundingBox.Top));
        }

        [Fact]
        public void PointTextConvertsToAPoint()
        {
            var converter = new PointD2Converter();
            // The text must be two numbers in braces with a comma between them; a lone number
            // throws NotSupportedException.
            Assert.Equal(new PointD(1.5, 2), converter.ConvertFrom(null, null, "{1.5,2}"));
            Assert.Throws<NotSupportedException>(() => converter.ConvertFrom(null, null, "1.5"));
        }

        [Fact]
        public void PointTextKeepsItsDecimalsUnderACommaCulture()
        {
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // The de-DE culture uses a comma as its decimal separator, but the point in 1.5 must
            // still be read as a decimal point.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                Assert.Equal(new PointD(1.5, 2), new PointD2Converter().ConvertFrom(null, null, "{1.5,2}"));
            }
            finally { System.Threading.Thread.CurrentThread.CurrentCulture = culture; }
        }
    }
}
