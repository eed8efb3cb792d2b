/*
 * Runs the WinForms VDraw control as it is used in an application: the constructor puts it on a
 * shown form and pumps the message queue once, and Dispose closes the form. Because xUnit builds a
 * new instance for each test, every fact gets a fresh control and document. Tests add figures,
 * blocks and colours through VDraw and read back the VectorDraw document it draws into. Mouse
 * input is driven by invoking the inner base control's protected OnMouseDown through reflection,
 * and drawing events by calling Refresh. Layout copies the active layout's entities into a list so
 * they can be compared with expected figures.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DALSARIO.Geometry;
using DALSARIO.VectorDrawUtilities.Constants;
using DALSARIO.VectorDrawUtilities.WinForm;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdPrimaries;
using Xunit;

namespace DALSARIO.VectorDrawUtilities.WinForm.Tests
{
    /// <summary>The VDraw control on a form shown under Xvfb: its document, figures, blocks and events.</summary>
    public class VDrawTests : IDisposable
    {
        private readonly Form form = new Form();
        private readonly VDraw vdraw = new VDraw { Dock = DockStyle.Fill };

        public VDrawTests()
        {
            form.Controls.Add(vdraw);
            form.Show();
            // Showing the form and running DoEvents once lets the control finish loading, so the
            // load-time defaults checked below are in place before any test runs.
            Application.DoEvents();
        }

        public void Dispose() => form.Dispose();

        /// <summary>
        /// A fresh copy is built on each read, so a test sees the layout as it is at that moment.
        /// </summary>
        private vdEntitiesList Layout => new vdEntitiesList(vdraw.Doc.ActiveLayOut.Entities);

        private sealed class vdEntitiesList : List<vdFigure>
        {
            public vdEntitiesList(IEnumerable<vdFigure> figures) : base(figures) { }
        }

        [Fact]
        public void OnAFormTheControlDrawsIntoItsScreenDocumentWithTheLoadDefaults()
        {
            // Once shown, Doc is the base control's active document. Loading sets the snap modes,
            // grips and pen caps checked here.
            Assert.Same(vdraw.VdrawControl.BaseControl.ActiveDocument, vdraw.Doc);
            Assert.Equal(OsnapMode.END | OsnapMode.MID | OsnapMode.CEN | OsnapMode.INS, vdraw.OSnapMode);
            Assert.False(vdraw.EnableAutoGripOn);
            Assert.Equal(PenCapsConstant.Off, vdraw.PenCaps);

            var line = vdraw.AddLine("kerb", new PointD(0, 0), new PointD(3, 4));
            var circle = vdraw.AddCircle(10, 10, 2);
            var polygon = vdraw.AddPolygon(new List<PointD> { new PointD(0, 0), new PointD(4, 0), new PointD(4, 3) });

            Assert.Equal(new vdFigure[] { line.Me, circle.Me, polygon.Me }, Layout);
            Assert.Equal("kerb", line.Label);
            Assert.Same(vdraw.Doc, circle.Me.Document);
            Assert.Equal(PolylineFlagType.Closed, polygon.Flag);
            // The extents run from the lowest x, 0, to the highest y, the circle's top at 10 + 2 =
            // 12.
            var extents = vdraw.GetBoundExtends();
            Assert.Equal((0.0, 12.0), (extents.LowerLeftX, extents.UpperRightY));
        }

        [Fact]
        public void WithoutGraphicsTheFiguresGoToTheOffScreenDocument()
        {
            // With graphics off, Doc switches to a separate document, so the point goes there.
            // Switching back returns the base control's document, which never received the point.
            vdraw.SetDocumentStatus(false);
            vdraw.AddPoint(1, 2);
            Assert.NotSame(vdraw.VdrawControl.BaseControl.ActiveDocument, vdraw.Doc);
            Assert.Single(vdraw.Doc.ActiveLayOut.Entities);

            vdraw.SetDocumentStatus(true);
            Assert.Same(vdraw.VdrawControl.BaseControl.ActiveDocument, vdraw.Doc);
            Assert.Empty(vdraw.Doc.ActiveLayOut.Entities);
        }

        [Fact]
        public void AnOpenBlockTakesTheAddedFiguresUntilItIsEnded()
        {
            // While the block is open, added figures go into it instead of the layout. After
            // EndBlock, later figures go to the layout again.
            var block = vdraw.AddBlock("manhole");
            Assert.Same(block, vdraw.GetBlock());
            vdraw.AddLine(0, 0, 1, 1);
            vdraw.AddCircle(0, 0, 1);
            Assert.Equal(2, block.Entities.Count);
            Assert.Empty(Layout);

            vdraw.EndBlock();
            Assert.Null(vdraw.GetBlock());
            vdraw.AddLine(0, 0, 1, 1);
            Assert.Single(Layout);

            var insert = vdraw.AddInsert(new Point3D(5, 5, 0), "manhole");
            Assert.Equal("manhole", insert.Block.Name);
            Assert.Equal(new Point3D(5, 5, 0), insert.Center);
        }

        [Fact]
        public void BlockAsBaseKeepsADefaultBlockCurrent()
        {
            // Turning this on opens a block named "_Default" that takes the figures. Turning it
            // off closes that block and removes it from the blocks.
            vdraw.UseBlockAsBase = true;
            Assert.Equal("_Default", vdraw.GetBlock().Name);
            Assert.Equal("_Default", vdraw.DefaultBlock.Name);
            vdraw.AddLine(0, 0, 1, 1);
            Assert.Single(vdraw.Blocks["_Default"].Entities);

            vdraw.UseBlockAsBase = false;
            Assert.Null(vdraw.GetBlock());
            Assert.Null(vdraw.Blocks["_Default"]);
        }

        [Fact]
        public void AnInsertOfAnUnknownBlockIsNullAndLeavesNothingInTheLayout()
        {
            // An unknown or null block name gives null and adds no insert.
            Assert.Null(vdraw.AddInsert(1, 2, "missing"));
            Assert.Empty(Layout);
            Assert.Null(vdraw.AddInsert(new PointD(1, 2), null));
        }

        [Fact]
        public void MultiLinesChainOrPairThePoints()
        {
            // With true, consecutive points are chained, so four points give three lines. With
            // false, points are taken in pairs, (0,0)-(1,0) and (1,1)-(0,1), and the unpaired
            // fifth point is left out. A single point draws nothing and returns false.
            var pts = new[] { new PointD(0, 0), new PointD(1, 0), new PointD(1, 1), new PointD(0, 1), new PointD(5, 5) };
            Assert.True(vdraw.AddMultiLine(true, pts.Take(4).ToList()));
            Assert.Equal(3, Layout.Count);

            vdraw.ClearEntities();
            Assert.True(vdraw.AddMultiLine(false, pts));
            Assert.Equal(new[] { (0.0, 1.0), (1.0, 0.0) }, Layout.Cast<vdLine>().Select(l => (l.StartPoint.x, l.EndPoint.x)));

            Assert.False(vdraw.AddMultiLine(true, pts[0]));
        }

        [Fact]
        public void PenStylesMapToLineTypeNames()
        {
            Assert.Equal("HIDDEN", VDraw.GetPenStyleName(PenStyleConstant.HIDDEN));
            Assert.Equal("SOLID", VDraw.GetPenStyleName(PenStyleConstant.Solid));
            // One past ByLayer has no name and falls back to SOLID. Line type names map back to
            // styles with case counting: "dashed" and null read as ByLayer, while "Continuous"
            // reads as Solid.
            Assert.Equal("SOLID", VDraw.GetPenStyleName(PenStyleConstant.ByLayer + 1));
            Assert.Equal(PenStyleConstant.Dash, VDraw.GetPenStyle(new vdLineType { Name = "DASHED" }));
            Assert.Equal(PenStyleConstant.Solid, VDraw.GetPenStyle(new vdLineType { Name = "Continuous" }));
            Assert.Equal(PenStyleConstant.ByLayer, VDraw.GetPenStyle(new vdLineType { Name = "dashed" }));
            Assert.Equal(PenStyleConstant.ByLayer, VDraw.GetPenStyle(null));

            // A style is taken only if its line type exists in the document. DASHDOT was added but
            // PHANTOM was not, so the second assignment leaves no active line type.
            vdraw.Doc.LineTypes.Add("DASHDOT");
            vdraw.ActivePenStyle = PenStyleConstant.DASHDOT;
            Assert.Equal(PenStyleConstant.DASHDOT, vdraw.ActivePenStyle);
            vdraw.ActivePenStyle = PenStyleConstant.PHANTOM;
            Assert.Null(vdraw.Doc.ActiveLineType);
        }

        [Fact]
        public void ActiveLayerAndTextStyleAreLookedUpByName()
        {
            vdraw.Doc.Layers.Add("walls");
            vdraw.ActiveLayer = "walls";
            // An unknown layer name leaves the active layer unchanged, and later lines go on it. A
            // text style given with a space is found under its underscored name, and an unknown
            // style is ignored.
            vdraw.ActiveLayer = "missing";
            Assert.Equal("walls", vdraw.ActiveLayer);
            Assert.Equal("walls", vdraw.AddLine(0, 0, 1, 1).Me.Layer.Name);

            vdraw.Doc.TextStyles.Add("My_Style");
            vdraw.ActiveTextStyle = "My Style";
            vdraw.ActiveTextStyle = "missing";
            Assert.Equal("My_Style", vdraw.ActiveTextStyle);
        }

        [Fact]
        public void ColourIndexesCountFromOneAndZeroIsTheBackground()
        {
            // Index 0 sets the palette background, and index n sets palette entry n - 1, so index
            // 1 writes Palette[0]. A component of 258 comes back as 2, and index 257 is refused.
            // Reading index 0 gives Violet rather than the background colour just set.
            Assert.True(vdraw.RGBToColorIndex(10, 20, 30, 0));
            Assert.Equal(Color.FromArgb(10, 20, 30).ToArgb(), vdraw.Doc.Palette.Background.ToArgb());
            Assert.True(vdraw.RGBToColorIndex(1, 2, 258, 1));
            Assert.Equal((1, 2, 2), (vdraw.Doc.Palette[0].Red, vdraw.Doc.Palette[0].Green, vdraw.Doc.Palette[0].Blue));
            Assert.Equal(Color.FromArgb(1, 2, 2).ToArgb(), vdraw.ColorIndexToRGB(1).ToArgb());
            Assert.False(vdraw.RGBToColorIndex(0, 0, 0, 257));
            Assert.Equal(Color.Violet, vdraw.ColorIndexToRGB(0));

            vdraw.BackColorExIndex = 5;
            Assert.Equal(Color.FromArgb(0, 0, 255).ToArgb(), vdraw.BackColorEx.ToArgb());

            // Writing 0.5 at index 51 reads back 0.2. Index 256 reads -1, and index 0 cannot be
            // set.
            vdraw.Transparency[51] = 0.5;
            Assert.Equal(0.2, vdraw.Transparency[51], 9);
            Assert.Equal(-1, vdraw.GetTransparency(256));
            Assert.False(vdraw.SetTransparency(0, 0.5));
        }

        [Fact]
        public void MouseButtonsReachTheHostInDrawingUnitsWhileSubscribed()
        {
            // The handler receives both drawing and screen coordinates, equal here at (30, 40),
            // and the XButton1 press is reported as None. Once the handler is removed, the left
            // press at (2,2) is not recorded, and the cursor position stays at the last recorded
            // press, (1,1).
            var got = new List<DALSARIO.VectorDrawUtilities.MouseEventArgs>();
            DALSARIO.VectorDrawUtilities.MouseEventHandler handler = (s, e) => got.Add(e);
            vdraw.MouseDown += handler;
            PressMouse(MouseButtons.Right, 30, 40);
            PressMouse(MouseButtons.XButton1, 1, 1);
            vdraw.MouseDown -= handler;
            PressMouse(MouseButtons.Left, 2, 2);

            Assert.Equal(2, got.Count);
            Assert.Equal((MouseButtons.Right, 30.0, 40.0, 30, 40), (got[0].Button, got[0].X, got[0].Y, got[0].WX, got[0].WY));
            Assert.Equal(MouseButtons.None, got[1].Button);
            Assert.Equal(new Point3D(1, 1, 0), vdraw.CursorPos);
        }

        /// <summary>
        /// No real pointer exists, so the press is raised by invoking Control's protected
        /// OnMouseDown on the inner base control through reflection.
        /// </summary>
        private void PressMouse(MouseButtons button, int x, int y)
            => typeof(Control).GetMethod("OnMouseDown", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(vdraw.VdrawControl.BaseControl, new object[] { new System.Windows.Forms.MouseEventArgs(button, 1, x, y, 0) });

        [Fact]
        public void RefreshRaisesTheDrawingEventsAndAFigureCanBeSkipped()
        {
            vdraw.AddLine(0, 0, 1, 1);
            vdraw.AddLine(0, 0, 2, 2);
            int drawing = 0, after = 0, afterEntity = 0, seen = 0;
            vdraw.Drawing += (object s, DALSARIO.VectorDrawUtilities.Render.VRender r, ref bool cancel) => drawing++;
            // With two lines, Drawing and DrawAfter each fire once per refresh. EntityDraw cancels
            // only the first figure, so DrawAfterEntity counts the single figure that is drawn.
            vdraw.EntityDraw += (object s, DALSARIO.VectorDrawUtilities.Render.VRender r, ref bool cancel) => cancel = seen++ == 0;
            vdraw.DrawAfterEntity += (s, e) => afterEntity++;
            vdraw.DrawAfter += (s, e) => after++;

            vdraw.Refresh();
            Assert.Equal((1, 1, 1), (drawing, afterEntity, after));
        }

        [Fact]
        public void InputHelpersReportNothingPickedWithoutAUser()
        {
            // No user answers the prompts, so each helper returns its cancel or empty value. That
            // is CANCEL with an empty point, NaN for an angle, -1 for a distance, empty points for
            // the rectangle and line, and null for the selection.
            Assert.Equal(UtilStatusCode.CANCEL, vdraw.utilGetPoint(out Point3D pt));
            Assert.Equal(Point3D.Empty, pt);
            Assert.Equal(Point3D.Empty, vdraw.utilGetPoint());
            Assert.Equal(UtilStatusCode.CANCEL, vdraw.utilGetEntity(out var figure, out _));
            Assert.Null(figure);
            Assert.True(double.IsNaN(vdraw.utilGetAngle(new PointD(0, 0))));
            Assert.Equal(-1, vdraw.utilGetDist(new Point3D(0, 0, 0)));
            Assert.Equal(Point3D.Empty, vdraw.utilGetRect(new Point3D(0, 0, 0)));
            Assert.Equal(PointD.Empty, vdraw.utilGetLine(new PointD(1, 1)));
            Assert.Null(vdraw.utilSelection());
        }

        [Fact]
        public void GeometryHelpersWorkInPlan()
        {
            // Three points on the unit circle give its centre, (0,0). Collinear points have no
            // centre, so the call returns false and leaves the out value empty.
            Assert.True(vdraw.utilCentreOf3Pts(new PointD(1, 0), new PointD(0, 1), new PointD(-1, 0), out PointD centre));
            Assert.Equal((0.0, 0.0), (Math.Round(centre.X, 9), Math.Round(centre.Y, 9)));
            Assert.False(vdraw.utilCentreOf3Pts(new PointD(0, 0), new PointD(1, 1), new PointD(2, 2), out centre));
            Assert.Equal(PointD.Empty, centre);

            Assert.True(vdraw.utilPointOnLine(new PointD(1, 1), new PointD(0, 0), new PointD(2, 2)));
            // From (1,1) straight up to (1,5) is an angle of π/2.
            Assert.Equal(Math.PI / 2, vdraw.utilAngle(new PointD(1, 1), new PointD(1, 5)), 9);
            // With arguments 2 and 0 the point comes back unchanged, while 0 and 2 throw
            // NotSupportedException.
            Assert.Equal(new Point3D(3, 4, 0), vdraw.utilTransformPoint(new Point3D(3, 4, 0), 2, 0));
            Assert.Throws<NotSupportedException>(() => vdraw.utilTransformPoint(new Point3D(3, 4, 0), 0, 2));
        }

        [Fact]
        public void FreezingEntityDrawEventsIsAStackThatEachReadPops()
        {
            // Each assignment pushes a value and each read pops the latest, giving false and then
            // true. A read with nothing left gives false.
            vdraw.FreezeDrawEntityEvents = true;
            vdraw.FreezeDrawEntityEvents = false;
            Assert.False(vdraw.FreezeDrawEntityEvents);
            Assert.True(vdraw.FreezeDrawEntityEvents);
            Assert.False(vdraw.FreezeDrawEntityEvents);
        }

        [Fact]
        public void MouseCursorSetsTheDrawingAreasPointer()
        {
            // CROSS and SIZE set the base control's custom pointer to Cross and SizeAll, and
            // DEFAULT clears it to null.
            vdraw.MouseCursor = MouseCursorEnum.CROSS;
            Assert.Same(Cursors.Cross, vdraw.VdrawControl.BaseControl.GetCustomMousePointer());
            vdraw.MouseCursor = MouseCursorEnum.SIZE;
            Assert.Same(Cursors.SizeAll, vdraw.VdrawControl.BaseControl.GetCustomMousePointer());
            vdraw.MouseCursor = MouseCursorEnum.DEFAULT;
            Assert.Null(vdraw.VdrawControl.BaseControl.GetCustomMousePointer());
            Assert.Equal(MouseCursorEnum.DEFAULT, vdraw.MouseCursor);
        }

        [Fact]
        public void MouseCursorReadsBackTheCursorItSet()
        {
            vdraw.MouseCursor = MouseCursorEnum.CROSS;
            Assert.Equal(MouseCursorEnum.CROSS, vdraw.MouseCursor);
            vdraw.MouseCursor = MouseCursorEnum.HAND;
            Assert.Equal(MouseCursorEnum.HAND, vdraw.MouseCursor);
        }

        [Fact]
        public void AnArrowBlockIsRebuiltFromTheRatio()
        {
            // Creating "arrow" again with ratio 1.0 replaces the block rather than adding a second
            // one. The head is the block's first entity and is coloured by block. The wrapper
            // returned by the first call no longer refers to the current block.
            var arrow = vdraw.CreateArrow("arrow", 0.5);
            vdraw.CreateArrow("arrow", 1.0);
            Assert.Single(vdraw.Doc.Blocks, b => b.Name == "arrow");
            var head = (vdPolyline)vdraw.Blocks["arrow"].Entities[0];
            Assert.Equal(new[] { 0.0, 0.5, -0.5 }, head.VertexList.Select(v => v.y));
            Assert.True(head.PenColor.ByBlock);
            Assert.NotSame(arrow.Me, vdraw.Blocks["arrow"].Me);
        }
    }
}
