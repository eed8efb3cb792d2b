/*
 * Exercises the drawing helpers against fresh in-memory VectorDraw documents. Each test builds its
 * own vdDocument or bare vd objects, adds figures through DrawHelper, the VBlock, VLine and VText
 * wrappers, the converters, Table or the symbol classes, then reads the result back from the
 * underlying vd objects. No fields or statics are shared, so any figure counted in a layout or
 * block comes only from that test. Several checks compare a wrapper value with the raw vd property
 * on Me, which ties each wrapper enumeration to its VectorDraw constant in both directions.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.VectorDrawUtilities.Constants;
using DALSARIO.VectorDrawUtilities.Entity;
using VectorDraw.Geometry;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using Xunit;

namespace DALSARIO.VectorDrawUtilities.Tests
{
    /// <summary>Building drawings: the draw helpers, blocks, wrapped figures and the symbols.</summary>
    public class DrawingTests
    {
        [Fact]
        public void DrawHelperAddsToTheBlockOrElseToTheActiveLayout()
        {
            var doc = new vdDocument();
            var layer = doc.Layers.Add("frame");
            var block = doc.AddBlock("title");

            // The figure goes into the given block. The right edge is 30 + 5 = 35 and the top is
            // 20 + 5 = 25, and the pen colour index read back is 3, matching the last argument.
            var rect = DrawHelper.AddRect(doc, block, 30, 20, 5, 5, layer, 3);
            Assert.Same(rect, block.Entities[0]);
            Assert.Equal((35.0, 25.0, (short)3), (rect.BoundingBox.Right, rect.BoundingBox.Top, rect.PenColor.ColorIndex));

            // With null for the block, the dimension lands in the active layout. It is expected as
            // a rotated dimension with zero decimal places.
            var dim = DrawHelper.AddDimension(doc, null, 0, 0, 10, 0, 5, 3, 1, null);
            Assert.Same(dim, doc.ActiveLayOut.Entities[0]);
            Assert.Equal((VdConstDimType.dimRotated, (short)0), (dim.dimType, dim.DecimalPrecision));

            // A leader from (0,0) to (3,4) is 5 long, a 3-4-5 triangle. Its text ends up as the
            // last entity in the layout, after the leader.
            var leader = DrawHelper.AddLeader(doc, null, "note", 0, 0, 3, 4, 3, 4, 1, layer, null);
            Assert.Equal(5, leader.Length());
            Assert.Same(leader.LeaderMText, doc.ActiveLayOut.Entities.Last());

            // The size comes back through out parameters. At height 2, the two characters "AB"
            // measure 4 wide. An empty string returns false.
            Assert.True(DrawHelper.GetTextSize(doc, "AB", doc.TextStyles.Standard, 2, out double h, out double w));
            Assert.Equal((2.0, 4.0), (h, w));
            Assert.False(DrawHelper.GetTextSize(doc, "", doc.TextStyles.Standard, 2, out _, out _));
        }

        [Fact]
        public void AddBlockEmptiesAnExistingBlockOfThatName()
        {
            var doc = new vdDocument();
            // The first AddBlock creates the block, and a line is drawn into it. Asking again for
            // the same name must hand back that block emptied, and the name count confirms no
            // second block was made.
            DrawHelper.AddLine(doc, doc.AddBlock("b"), 0, 0, 1, 1, null);
            Assert.Empty(doc.AddBlock("b").Entities);
            Assert.Single(doc.Blocks.Where(b => b.Name == "b"));
        }

        [Fact]
        public void BlockWrapperBuildsClosedPolygonsHatchesWithHolesAndInserts()
        {
            var doc = new vdDocument();
            var block = new VBlock(doc.Blocks.Add("plot"));
            // The three points are given open, and the wrapper closes the polygon, so its length
            // includes the closing side: 4 + 3 + 5 = 12. The area is 4 × 3 / 2 = 6.
            var poly = block.AddPolygon(new List<PointD> { new PointD(0, 0), new PointD(4, 0), new PointD(4, 3) });
            Assert.Equal(PolylineFlagType.Closed, poly.Flag);
            Assert.Equal(12, poly.Length, 9);
            Assert.Equal(6, poly.Area, 9);

            var outer = new PolygonD(new PointD(0, 0), new PointD(10, 0), new PointD(10, 10), new PointD(0, 10));
            // A 10 by 10 square with a triangular hole. The hatch holds two curves, the hole
            // second with the Intersection operation. The bounds come from the outer square.
            var hatch = block.AddPolyhatch(new PolyHoles(outer, new PolygonD(new PointD(2, 2), new PointD(2, 4), new PointD(4, 4))));
            Assert.Equal(2, hatch.Count);
            Assert.Equal(VectorDraw.Geometry.GpcWrapper.ClippingOperation.Intersection, hatch.PolyCurves[1].Operation);
            Assert.Equal(10, hatch.BoundingBox.Top);

            var model = new VBlock(doc.Blocks.Add("sheet"));
            // The block is inserted at x = 100 with scale 2. The 10-wide hatch is the widest
            // figure, so it spans 100 to 100 + 2 × 10 = 120. Exploding gives back the block's two
            // figures.
            var insert = model.AddInsert(block, new PointD(100, 0), 2, 2, 0);
            Assert.Equal((100.0, 120.0), (insert.BoundingBox.Left, insert.BoundingBox.Right));
            Assert.Equal(2, insert.Me.Explode().Count);
        }

        [Fact]
        public void AnUnknownBlockNameLeavesTheInsertsBlock()
        {
            var doc = new vdDocument();
            var block = new VBlock(doc.Blocks.Add("plot"));
            block.AddPolygon(new List<PointD> { new PointD(0, 0), new PointD(4, 0), new PointD(4, 3) });
            var insert = new VBlock(doc.Blocks.Add("sheet")).AddInsert(block, new PointD(0, 0), 1, 1, 0);
            // This name has no block in the document, so the assignment is ignored: the insert
            // keeps "plot" and its one figure.
            insert.BlockName = "missing";
            Assert.Equal(("plot", 1), (insert.BlockName, insert.Count));
        }

        [Fact]
        public void GeometryWrapperTurnsScalesAndMovesAboutBasePoints()
        {
            // A line from (1,0) to (2,0) turned a quarter turn about its start ends at (1,1).
            // Scaling by 3 about that point stretches it to (1,3). Moving by the vector from (1,0)
            // to (0,0) shifts x by -1 and leaves the midpoint at y = (0 + 3) / 2 = 1.5.
            var line = new VLine(new vdLine(new gPoint(1, 0), new gPoint(2, 0)));
            line.Rotate(new PointD(1, 0), System.Math.PI / 2);
            Assert.Equal(1, line.EndPoint.X, 9);
            Assert.Equal(1, line.EndPoint.Y, 9);

            line.Scale(new PointD(1, 0), 3);
            Assert.Equal(3, line.EndPoint.Y, 9);

            line.Move(new PointD(1, 0), new PointD(0, 0));
            Assert.Equal(0, line.StartPoint.X, 9);
            Assert.Equal(1.5, line.Center.Y, 9);
        }

        [Fact]
        public void MatrixTransformsA2dPointIntoTheRefArgument()
        {
            var mat = new VMatrix(new Matrix());
            mat.TranslateMatrix(10, 20, 0);
            var result = PointD.Empty;
            // The result arrives through the ref argument: (1,2) translated by (10,20) gives
            // (11,22).
            mat.TransformPt2d(new PointD(1, 2), ref result);
            Assert.Equal((11.0, 22.0), (result.X, result.Y));
        }

        [Fact]
        public void MatrixTransformsA3dPointIntoTheRefArgument()
        {
            var mat = new VMatrix(new Matrix());
            mat.TranslateMatrix(10, 20, 30);
            var result = new Point3D();
            // The z value is translated too, so 3 + 30 = 33.
            mat.TransformPt(new Point3D(1, 2, 3), ref result);
            Assert.Equal((11.0, 22.0, 33.0), (result.X, result.Y, result.Z));
        }

        [Fact]
        public void WrappersMapFillAndJustificationBothWays()
        {
            var text = new VText(new vdText());
            // Each wrapper setter writes the matching vd constant on the wrapped object, Me, and
            // the getter maps that constant back.
            text.VerticalJustify = TextVerticalJustificationFlag.Centre;
            text.HorizontalJustify = TextHorizontalJustificationFlag.Right;
            Assert.Equal((VdConstVerJust.VdTextVerCen, VdConstHorJust.VdTextHorRight), (text.Me.VerJustify, text.Me.HorJustify));
            Assert.Equal(TextVerticalJustificationFlag.Centre, text.VerticalJustify);

            var pl = new VPolyline(new vdPolyline { HatchProperties = new vdHatchProperties() });
            pl.FillMode = FillModeConstant.Solid;
            Assert.Equal(VdConstFill.VdFillModeSolid, pl.Me.HatchProperties.FillMode);
            // A polyline with no hatch properties reads as no fill.
            Assert.Equal(FillModeConstant.None, new VPolyline(new vdPolyline()).FillMode);

            var geometry = new VLine(new vdLine());
            geometry.LineWeight = LineWeightConstant.LW_35;
            Assert.Equal(35, (int)geometry.Me.LineWeight);
            // Invisible hides the figure on screen, and ShowNormal shows it again.
            geometry.Highlight = HighlightConstant.Invisible;
            Assert.False(geometry.VisibleOnScreen);
            geometry.Highlight = HighlightConstant.ShowNormal;
            Assert.True(geometry.VisibleOnScreen);
        }

        [Fact]
        public void ReadingATextStyleThroughTheTableKeepsItsHeight()
        {
            var doc = new vdDocument();
            doc.TextStyles.Standard.Height = 2.5;
            // Wrapping the style table and looking a style up by name must leave the raw Standard
            // style's height as it was set.
            var styles = VTextStyles.Create(doc.TextStyles);
            Assert.NotNull(styles.FindName(styles.STANDARD.Name));
            Assert.Equal(2.5, doc.TextStyles.Standard.Height);
        }

        [Fact]
        public void ConvertersPickTheWrapperAndDropAClosingPoint()
        {
            // The converter picks the wrapper type from the vd figure's type and returns null for
            // null.
            Assert.IsType<VCircle>(Convertor.VDrawConvert.FromVdFigure(new vdCircle()));
            Assert.IsType<VRectangle>(Convertor.VDrawConvert.FromVdFigure(new vdRect()));
            Assert.Null(Convertor.VDrawConvert.FromVdFigure(null));

            // The last point repeats the first, so it is dropped: four points give a three-point
            // polygon.
            var ring = new gPoints(new[] { new gPoint(0, 0), new gPoint(1, 0), new gPoint(1, 1), new gPoint(0, 0) });
            Assert.Equal(3, Convertor.GeometryConvert.ToPolygon3D(ring).PtList.Count);
        }

        [Fact]
        public void PaletteGivesTheNearestIndexColour()
        {
            var palette = new VPalette(new vdDocument().Palette);
            // The nearest palette index can be asked for with either a System.Drawing colour or a
            // VColor wrapper.
            Assert.Equal(1, palette.GetNearestColorID(Color.FromArgb(250, 10, 5)));
            Assert.Equal(5, palette.GetNearestColorID(new VColor(new vdColor(Color.FromArgb(0, 0, 240)))));
        }

        [Fact]
        public void TableLaysOutHeadersCellsAndGrid()
        {
            var doc = new vdDocument();
            var table = new Table();
            table.AddColumn("Name", typeof(vdText));
            // This row's figure is not of the column's declared type, vdText, so it is refused.
            Assert.False(table.AddRow(new vdLine()));
            var cell = new vdText(doc) { TextString = "MH1", Height = 1 };
            Assert.True(table.AddRow(cell));

            // Insert places every figure it returns into the model, so the two counts agree.
            var figures = table.Insert(new gPoint(100, 50), doc);
            Assert.Equal(figures.Count, doc.Model.Entities.Count);
            // The header is 40000 wide (4 characters of height 10000), so the column is as wide.
            var right = figures.OfType<vdLine>().Max(l => l.BoundingBox.Right);
            Assert.Equal(100 + 40000, right);
            // The rows share the header band's height (the header's 10000), so the first row's
            // baseline is two row heights below the top.
            Assert.Equal(50 - 20000, cell.InsertionPoint.y, 9);
        }

        [Fact]
        public void HatchCircleWedgesAreQuarterSectors()
        {
            var symbol = new HatchCircleWithX(new vdDocument()) { Radius = 10 };
            // Init builds the symbol into a private block, which is read here by reflection.
            // Radius 10 gives a circle of area 100π, and each of the two wedges is a quarter of
            // it, 25π. The lower bound accepts up to 3% less than that.
            Assert.True(symbol.Init(Color.Black, Color.White, new vdHatchProperties(), "cross"));
            var field = typeof(HatchCircleWithX).GetField("circleBlock", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            var wedges = ((VectorDraw.Professional.vdPrimaries.vdBlock)field.GetValue(symbol)).Entities.OfType<vdPolyline>().ToList();
            Assert.Equal(2, wedges.Count);
            Assert.All(wedges, w => Assert.InRange(w.Area(), 0.97 * System.Math.PI * 25, System.Math.PI * 25));
        }

        [Fact]
        public void WarningSignIsPlacedAtThePointAndRefusesAUsedName()
        {
            var doc = new vdDocument();
            var sign = new WarningSign(doc);
            Assert.True(sign.Init(Color.Black, Color.Yellow, Color.Red, "warn"));
            // A sign placed at (50, 60) spans 40 to 60 across and 50 to 70 up. It is centred on
            // the point and is 20 wide and 20 high.
            var bounds = sign.GetBounds(50, 60);
            Assert.Equal((40.0, 60.0, 50.0, 70.0), (bounds.Left, bounds.Right, bounds.Bottom, bounds.Top));
            Assert.NotNull(doc.Layers.FindName("warn"));
            // Init creates a layer named by its last argument. Once that name is taken, Init
            // returns false for either symbol class.
            Assert.False(new WarningSign(doc).Init(Color.Black, Color.Yellow, Color.Red, "warn"));
            Assert.False(new HatchCircleWithX(doc).Init(Color.Black, Color.White, new vdHatchProperties(), "warn"));
        }
    }
}
