using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DALSARIO.Geometry;
using DALSARIO.VectorDrawUtilities.Constants;
using DALSARIO.VectorDrawUtilities.Entity;
using DALSARIO.VectorDrawUtilities.Extension;
using DALSARIO.VectorDrawUtilities.InputTools;
using VectorDraw.Geometry;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using Xunit;
using static DALSARIO.VectorDrawUtilities.VDHelper;

namespace DALSARIO.VectorDrawUtilities.Tests
{
    /// <summary>Working on whole documents: exploding, selecting, saving, tracing; and the input tools.</summary>
    public class DocumentToolTests
    {
        private static vdDocument DocWithBlockInsert(out vdLayer layer)
        {
            var doc = new vdDocument();
            layer = doc.Layers.Add("pipes");
            var block = doc.AddBlock("node");
            DrawHelper.AddLine(doc, block, 0, 0, 1, 0, layer);
            DrawHelper.AddCircle(doc, block, 1, 0, 0, layer);
            // Insert at (10,10), scale 2: the line runs from x = 10 to 12 and the circle gets
            // radius 2.
            var insert = new vdInsert(doc, block, new gPoint(10, 10), 0, 2, 2, 1) { Layer = layer };
            doc.Model.Entities.AddItem(insert);
            return doc;
        }

        [Fact]
        public void ExplodeAllReplacesInsertsByTheirPlacedFiguresOnOneLayer()
        {
            var doc = DocWithBlockInsert(out _);
            // Only layer 0 and the target layer remain, and every figure takes its colour by
            // layer.
            ExplodeAll(doc, "flat", Color.Blue);

            var figures = doc.Model.Entities.ToList();
            Assert.Equal(new[] { typeof(vdLine), typeof(vdCircle) }, figures.Select(f => f.GetType()));
            Assert.Equal(new[] { "0", "flat" }, doc.Layers.Select(l => l.Name));
            Assert.All(figures, f => Assert.Equal(("flat", true), (f.Layer.Name, f.PenColor.ByLayer)));
            Assert.Equal(12, ((vdLine)figures[0]).EndPoint.x, 9);
            Assert.Equal(2, ((vdCircle)figures[1]).Radius, 9);
        }

        [Fact]
        public void SelectReturnsPlacedCopiesOfFilteredFiguresInsideBlocks()
        {
            var doc = DocWithBlockInsert(out var layer);
            var filter = new vdFilterObject();
            filter.Types.AddItem("vdLine");
            // The layer filter matches "pipes" though it is given as "PIPES".
            filter.Layers.AddItem("PIPES");

            var selected = doc.Select(filter);
            var line = Assert.IsType<vdLine>(Assert.Single(selected));
            Assert.Equal((10.0, 12.0), (line.StartPoint.x, line.EndPoint.x));
            // The selected line is a placed copy; the block keeps its own line.
            Assert.DoesNotContain(line, doc.Blocks.FindName("node").Entities);

            Assert.Equal(2, doc.Select(new List<string> { "pipes" }, new List<Type> { typeof(vdLine), typeof(vdCircle), typeof(vdInsert) }).Count(f => !(f is vdInsert)));
            // Afterwards every layer is on, unfrozen and unlocked.
            Assert.True(doc.Layers.All(l => l.On && !l.Frozen && !l.Lock));
        }

        [Fact]
        public void ACancelledWindowPickKeepsTheSelection()
        {
            var doc = new vdDocument();
            var picked = new VectorDraw.Professional.vdCollections.vdSelection();
            picked.SetUnRegisterDocument(doc);
            picked.AddItem(DrawHelper.AddPoint(doc, null, 0, 0, null));
            var selection = new VSelection(picked);
            // The stand-in's window pick is cancelled.
            Assert.False(selection.StartSelectAtWindow(new Point(1, 1)));
            // A window pick that returns false leaves the one selected point in place.
            Assert.Equal(1, selection.Count);
        }

        [Fact]
        public void ExtendedPropertiesFindAndMatchFigures()
        {
            var doc = new vdDocument();
            var a = DrawHelper.AddPoint(doc, null, 0, 0, null);
            var b = DrawHelper.AddPoint(doc, null, 1, 0, null);
            a.XProperties.SetXProperty("node", "N1");
            // Setting the same key again replaces the value, so one property remains.
            a.XProperties.SetXProperty("node", "N2");
            b.XProperties.SetXProperty("pipe", 3);

            Assert.Single(a.XProperties);
            Assert.Same(a, doc.FindEntities("node").Single());
            // Figures are found by key alone, or by key and value.
            Assert.Same(a, doc.Model.Entities.FindEntities("node", "N2").Single());
            Assert.True(b.IsMatchXProperties("pipe", 3));
            Assert.False(b.XProperties.ContainsKey("node"));

            Assert.Equal(1, doc.Model.Entities.RemoveAll(f => f.XProperties.ContainsKey("pipe")));
            Assert.Equal(1, doc.Model.Entities.FirstOrDefaultIndex(f => f == b));
        }

        [Fact]
        public void SaveasPurgesUnusedTablesFixesFontPathsAndReportsThatNothingWasWritten()
        {
            var doc = DocWithBlockInsert(out var used);
            doc.Layers.Add("unused");
            doc.TextStyles.Standard.FontFile = @"C:\Fonts\simplex.shx";

            // Saveas returns false, yet the unused layer is purged, the font file keeps its name
            // and the version is set.
            Assert.False(Saveas(doc, "plan.dxf", true, VDOutputFileFormatEnum.DXF2013));
            Assert.Null(doc.Layers.FindName("unused"));
            Assert.Same(used, doc.Layers.FindName("pipes"));
            Assert.Equal("simplex.shx", System.IO.Path.GetFileName(doc.TextStyles.Standard.FontFile));
            Assert.Equal("DXF2013", doc.Version);
        }

        [Fact]
        public void CancellingTheExportSaveDialogExportsNothing()
        {
            // The stand-in's save dialog is cancelled: no file name comes back.
            Assert.Null(Record.Exception(() => ExportAutoCAD(new vdDocument(), "")));
        }

        [Fact]
        public void OutputFormatsMapToVersionsAndDwgIsTold()
        {
            // The DWG format maps to the DXF version string of the same year.
            Assert.Equal("DXF2010", VDOutputFileFormatEnum.DWG2010.GetVersionString());
            Assert.True(VDOutputFileFormatEnum.DWG2010.IsDwg());
            Assert.False(VDOutputFileFormatEnum.DXF12.IsDwg());
            Assert.Throws<ArgumentOutOfRangeException>(() => ((VDOutputFileFormatEnum)999).GetVersionString());

            string shown = null;
            // The generic IO message is replaced by a readable one; any other message passes
            // through unchanged.
            DocGenericError("Save", "Generic IO Error", s => shown = s);
            Assert.StartsWith("Unable to read/write", shown);
            DocGenericError("Save", "other", s => shown = s);
            Assert.Equal("other", shown);
        }

        [Fact]
        public void PenStylesMapToLineTypeNamesAndBack()
        {
            var doc = new vdDocument();
            // No line type maps to ByLayer.
            Assert.Equal(PenStyleConstant.ByLayer, GetPenStyle(null));
            Assert.Equal("DASHED", GetPenStyleName(PenStyleConstant.Dash));
            doc.LineTypes.Add("CENTER");
            var layer = new VLayer(doc.Layers.Add("x")) { PenStyle = PenStyleConstant.CENTER };
            Assert.Equal(PenStyleConstant.CENTER, layer.PenStyle);
        }

        [Fact]
        public void TransformMovesEveryFigureOfTheActiveLayout()
        {
            var doc = DocWithBlockInsert(out _);
            // Moving by (5, -10) takes the insert from (10, 10) to (15, 0).
            Transform(doc, new gPoint(5, -10));
            Assert.Equal((15.0, 0.0), (((vdInsert)doc.Model.Entities[0]).InsertionPoint.x, ((vdInsert)doc.Model.Entities[0]).InsertionPoint.y));
        }

        [Fact]
        public void LayerHelpersSelectAndRemoveTheFiguresOfALayer()
        {
            var doc = new vdDocument();
            var layer = doc.Layers.Add("survey");
            DrawHelper.AddPoint(doc, null, 0, 0, layer);
            DrawHelper.AddPoint(doc, null, 1, 1, null);
            Assert.Single(EntityHelper.GetEntitiesOnLayer(doc, "survey"));
            Assert.Empty(EntityHelper.GetEntitiesOnLayer(doc, "none"));
            // Only the figure on that layer goes; the count removed is returned.
            Assert.Equal(1, EntityHelper.RemoveEntitiesOnLayer(doc, "survey"));
            Assert.Single(doc.Model.Entities);
        }

        [Fact]
        public void TracingBlockIsShownHiddenRecolouredAndCleared()
        {
            var doc = DocWithBlockInsert(out _);
            doc.Layers.Add("trace_1");
            TracingHelper.ShowTracingBlock(doc, "node", false);
            Assert.Equal(vdFigure.VisibilityEnum.Invisible, doc.Model.Entities[0].visibility);

            TracingHelper.UpdateMonochromeColor(doc, "node", true, Color.Gray);
            Assert.All(doc.Blocks.FindName("node").Entities, f => Assert.Equal(Color.Gray.ToArgb(), f.PenColor.SystemColor.ToArgb()));

            // The layer trace_1 goes, though the prefix TRACE is given in another case.
            TracingHelper.ClearTracingData(doc, "node", "TRACE");
            Assert.Empty(doc.Model.Entities);
            Assert.Null(doc.Layers.FindName("trace_1"));
            Assert.Null(doc.Blocks.FindName("node"));
        }

        /// <summary>
        /// Exposes the tool's protected helpers to the test.
        /// </summary>
        private sealed class CountingTool : InputTool
        {
            public int Disposed;
            public CountingTool(vdDocument doc) : base(doc) { }
            public PointD Mouse => GetMousePos();
            public void Refresh() { RefreshRender(); Regen(); }
            public override void Disposing() => Disposed++;
            public override void OnStartInput() { }
            public override void OnEndInput() { }
            public override Array RefreshSpread() => new object[0];
            public override void UpdateSelectionsUI() { }
            public override bool HasEntity => false;
        }

        [Fact]
        public void InputToolCallsTheHostUntilDisposedOnce()
        {
            var tool = new CountingTool(new vdDocument());
            Assert.False(tool.WindowSelectSupported || tool.OrthoModeSupported || tool.IsDragging);
            // With no position function set, the mouse reads PointD.Empty.
            Assert.Equal(PointD.Empty, tool.Mouse);

            int calls = 0;
            tool.RefreshDisplayFunc = () => calls++;
            tool.RegenDisplayFunc = () => calls++;
            tool.MousePosFunc = () => new PointD(3, 4);
            tool.Refresh();
            // One refresh and one regen give 2 calls.
            Assert.Equal((2, 3.0), (calls, tool.Mouse.X));

            // The second Dispose does not run Disposing again; after disposing, the hooks are
            // cleared, so Refresh calls nothing.
            tool.Dispose();
            tool.Dispose();
            tool.Refresh();
            Assert.Equal((2, 1), (calls, tool.Disposed));
            Assert.Null(tool.MousePosFunc);
        }

        [Fact]
        public void MouseEventArgsDecodeShiftAndButtonBits()
        {
            // Modifier bits 1 and 4 read as Shift and Alt, button bits 2 and 4 as Right and
            // Middle; bit 8 reads as neither.
            var e = new MouseEventArgs(1, 2, 1 | 4, 2 | 4);
            Assert.Equal((Keys.Shift | Keys.Alt, MouseButtons.Right | MouseButtons.Middle), (e.ModifierKeys, e.Button));
            var none = new JobMouseDownEventArgs("job", 0, 0, 8, 8);
            Assert.Equal((Keys.None, MouseButtons.None), (none.ModifierKeys, none.Button));
        }

        [Fact]
        public void BoundBoxContainsOnlyStrictlyInsideAndRejectsBadArrays()
        {
            var box = new VBoundBox(new Box(new gPoint(0, 0, 0), new gPoint(10, 10, 2)));
            // Only strictly inside counts: x = 10 lies on the edge, and z = 3 is above ZMax 2.
            Assert.True(box.Contains2D(new PointD(5, 5)));
            Assert.False(box.Contains2D(new PointD(10, 5)));
            Assert.False(box.Contains(new Point3D(5, 5, 3)));
            // Anything but an array is refused, and so is an array of 7 values.
            Assert.Throws<ArgumentException>(() => new VBoundBox((object)"box"));
            Assert.Throws<ArgumentOutOfRangeException>(() => new VBoundBox(new double[7]));
        }
    }
}
