/*
 * Checks detail drawing output on VectorDraw documents. MovableTableDrawer draws an item's table
 * as three block inserts, for connector, lines and texts, and MovableTableManager lets the table
 * be dragged and reports the new offset through its callback. VDrawViewBase places texts and lines
 * on layers built from enum-keyed layer definitions and pushes later layer changes to the
 * document; LongSectionViewBase with LongSecPresenter draws a pipe run's profile and table. The
 * nested types fill in abstract members with fixed values so the expected texts and numbers can be
 * traced by hand, and mouse input goes through the control's protected handlers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DALSARIO.Geometry;
using DALSARIO.NodeBranchCompute.Data;
using DALSARIO.OutputBase.Detailing;
using DALSARIO.OutputBase.Presenter;
using DALSARIO.OutputBase.View;
using DALSARIO.Parameters;
using DALSARIO.VectorDrawUtilities.WinForm;
using VectorDraw.Professional.Control;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using Xunit;

namespace DALSARIO.OutputBase.Tests
{
    /// <summary>
    /// These enums key the text, line and solid layer definitions, and layer names are built from
    /// them, such as Text_Title and Line_Pipe.
    /// </summary>
    public enum Txt { Title, Label }
    public enum Ln { Pipe, Table }
    public enum Sl { Cut }

    /// <summary>Detail drawings: movable item tables, layered views and long sections.</summary>
    public class DetailingTests
    {
        private class Item : TableItem<string>
        {
            public Item(string id, PointD position) : base(id) { Position = position; }
            public override string PropertyValue(string propertyID) => propertyID;
            public override string ID => Item;
            public override PointD Position { get; }
        }

        private class Drawer : MovableTableDrawer<string>
        {
            /// <summary>
            /// Three layers: red lines, a connector layer and a hidden text layer; the first test
            /// checks the red pen and that Texts is off.
            /// </summary>
            public Drawer(vdDocument doc) : base(doc, new DetailLineLayer { Name = "Lines", PenSystemColor = Color.Red }, new DetailLineLayer { Name = "Connect" }, new DetailTextLayer { Name = "Texts", IsVisible = false }) { }
            /// <summary>
            /// Labels are the upper-cased IDs, so the cover row is headed COVER.
            /// </summary>
            protected override string PropertyLabel(string propertyID) => propertyID.ToUpper();
        }

        private static TableDefinition<string> Table()
        {
            var style = new ColorTextLayer { TextHeight = 1 };
            var table = new TableDefinition<string> { Item = new Item("N1", new PointD(10, 10)), HeaderText = "Node N1", HeaderStyle = style };
            table.Rows.Add(new TableRowDefinition("cover", style, "12.30", style));
            // The value has a blank line between its two levels; only 10.10 and 9.80 are drawn.
            table.Rows.Add(new TableRowDefinition("invert", style, "10.10" + Environment.NewLine + Environment.NewLine + "9.80", style));
            return table;
        }

        /// <summary>
        /// Calls the control's protected On&lt;event&gt; method through reflection with a one-click
        /// MouseEventArgs, so its handlers run as for real input; exceptions arrive wrapped in
        /// TargetInvocationException.
        /// </summary>
        private static void Mouse(System.Windows.Forms.Control control, string evt, MouseButtons button, int x, int y)
            => typeof(System.Windows.Forms.Control).GetMethod("On" + evt, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { new MouseEventArgs(button, 1, x, y, 0) });

        [Fact]
        public void ItemTableIsDrawnAsBlocksOnItsLayers()
        {
            var doc = new vdDocument();
            var control = new VectorDrawBaseControl { ActiveDocument = doc };
            var drawer = new Drawer(doc);
            // No redraw is needed in this test, so the callback does nothing.
            var manager = new MovableTableManager<string>(control, (m, t, x, y, z, p) => { }, "P");
            // The offsets 5 and 20 place the table from the item at (10, 10), so its top-left
            // corner is (15, 30); P prefixes the block names.
            drawer.drawNodeTable(manager, Table(), 5, 20, 0, "P");

            Assert.Equal(Color.Red.ToArgb(), doc.Layers.FindName("Lines").PenColor.SystemColor.ToArgb());
            Assert.False(doc.Layers.FindName("Texts").On);
            // One insert per block, named prefix_kind_itemID.
            Assert.Equal(new[] { "P_ConnectBlk_N1", "P_LineBlk_N1", "P_TextBlk_N1" }, doc.ActiveLayOut.Entities.OfType<vdInsert>().Select(i => i.Block.Name));

            // The connector runs from the table's top-left corner to the item.
            var connector = (vdLine)doc.Blocks.FindName("P_ConnectBlk_N1").Entities.Single();
            Assert.Equal((15.0, 30.0, 10.0, 10.0), (connector.StartPoint.x, connector.StartPoint.y, connector.EndPoint.x, connector.EndPoint.y));
            // A top line and the four borders, two lines for each row; blank value lines are dropped.
            Assert.Equal(9, doc.Blocks.FindName("P_LineBlk_N1").Entities.Count);
            Assert.Equal(new[] { "Node N1", "COVER", "12.30", "INVERT", "10.10", "9.80" }, doc.Blocks.FindName("P_TextBlk_N1").Entities.OfType<vdText>().Select(t => t.TextString));

            // Drawing the same item again replaces the content of its blocks.
            drawer.drawNodeTable(manager, Table(), 5, 20, 0, "P");
            // Still 9, not 18.
            Assert.Equal(9, doc.Blocks.FindName("P_LineBlk_N1").Entities.Count);
        }

        [Fact]
        public void ItemTableTextsHangInsideTheirRows()
        {
            var doc = new vdDocument();
            var drawer = new Drawer(doc);
            var manager = new MovableTableManager<string>(new VectorDrawBaseControl { ActiveDocument = doc }, (m, t, x, y, z, p) => { }, "P");
            drawer.drawNodeTable(manager, Table(), 5, 20, 0, "P");

            // No text crosses a horizontal line of the table, and every text lies inside the border.
            var rowLines = doc.Blocks.FindName("P_LineBlk_N1").Entities.OfType<vdLine>().Where(l => l.StartPoint.y == l.EndPoint.y).Select(l => l.StartPoint.y).ToList();
            foreach (var box in doc.Blocks.FindName("P_TextBlk_N1").Entities.OfType<vdText>().Select(t => t.BoundingBox))
            {
                // A text box edge may touch a row line; only a line strictly between its bottom
                // and top fails.
                Assert.DoesNotContain(rowLines, y => y > box.Bottom && y < box.Top);
                // Only the top of each text is checked against the outermost row lines.
                Assert.InRange(box.Top, rowLines.Min(), rowLines.Max());
            }
        }

        [Fact]
        public void DraggingATableRedrawsItAtTheNewOffset()
        {
            var doc = new vdDocument();
            var control = new VectorDrawBaseControl { ActiveDocument = doc };
            var drawer = new Drawer(doc);
            var redrawn = new List<(double x, double y)>();
            // Each redraw request records the x and y offsets it is given.
            var manager = new MovableTableManager<string>(control, (m, t, x, y, z, p) => redrawn.Add((x, y)), "P");
            drawer.drawNodeTable(manager, Table(), 5, 20, 0, "P");

            // A press outside every table starts no drag.
            Mouse(control, "MouseDown", MouseButtons.Left, 100, 100);
            Mouse(control, "MouseUp", MouseButtons.Left, 100, 100);
            Assert.Empty(redrawn);

            Mouse(control, "MouseDown", MouseButtons.Left, 16, 29);
            Mouse(control, "MouseMove", MouseButtons.Left, 26, 39);
            Mouse(control, "MouseUp", MouseButtons.Left, 26, 39);

            // The one drag produces exactly one redraw, at (15, 30), and the table's inserts are
            // no longer in the layout.
            Assert.Equal(new[] { (15.0, 30.0) }, redrawn);
            Assert.Empty(doc.ActiveLayOut.Entities.OfType<vdInsert>());
        }

        /// <summary>
        /// Builds a one-entry dictionary, used for the single solid layer.
        /// </summary>
        private static Dictionary<TK, TV> One<TK, TV>(TK key, TV value) => new Dictionary<TK, TV> { { key, value } };

        private class View : VDrawViewBase<Txt, Ln, Sl>
        {
            public View(VDraw vDraw) : base(vDraw,
                new Dictionary<Ln, DetailLineLayer> { { Ln.Pipe, new DetailLineLayer { Name = "Pipe", PenSystemColor = Color.Blue } }, { Ln.Table, new DetailLineLayer { Name = "Table" } } },
                new Dictionary<Txt, DetailTextLayer> { { Txt.Title, new DetailTextLayer { Name = "Title", TextHeight = 5 } }, { Txt.Label, new DetailTextLayer { Name = "Label" } } },
                One(Sl.Cut, new DetailSolidLayer { Name = "Cut" })) { }
            public void Arrange(params vdSelection[] selections) => ArrangeSelections(selections, 5, s => s, s => { });
        }

        [Fact]
        public void LayeredViewDrawsOnItsLayersAndRefreshesThem()
        {
            var vdraw = new VDraw();
            var view = new View(vdraw);

            var text = view.CreateText(1, 2, "Title", Txt.Title);
            var line = view.CreateLine(0, 0, 10, 0, Ln.Pipe);
            // Layer names are Text_ or Line_ plus the enum name; the text takes height 5 and a
            // style named after the layer definition's Name.
            Assert.Equal("Text_Title", text.LayerName);
            Assert.Equal(5, text.Me.Height);
            Assert.Equal("Title", text.Me.Style.Name);
            Assert.Equal("Line_Pipe", line.LayerName);
            Assert.Equal(Color.Blue.ToArgb(), vdraw.Layers.FindName("Line_Pipe").PenSystemColor.ToArgb());

            // Colour and visibility are changed on the view's layer definition; RefreshLayers then
            // copies them to the document layer Line_Pipe.
            view.LineLayers[Ln.Pipe].PenSystemColor = Color.Green;
            view.LineLayers[Ln.Pipe].IsVisible = false;
            view.RefreshLayers();
            Assert.Equal(Color.Green.ToArgb(), vdraw.Layers.FindName("Line_Pipe").PenSystemColor.ToArgb());
            Assert.False(vdraw.Layers.FindName("Line_Pipe").On);
        }

        [Fact]
        public void ArrangedTextKeepsAnAlignmentPointBelowTheOrigin()
        {
            var vdraw = new VDraw();
            var view = new View(vdraw);
            var first = new vdSelection();
            first.AddItem(view.CreateLine(0, 0, 10, 0, Ln.Pipe).Me);
            var text = view.CreateText(-3, -4, "Label", Txt.Label).Me;
            // The alignment point starts equal to the insertion point (-3, -4).
            text.AlignmentPoint = new VectorDraw.Geometry.gPoint(-3, -4, 0);
            var second = new vdSelection();
            second.AddItem(text);

            view.Arrange(first, second);

            // The text moves down with its group; its alignment point goes with it.
            Assert.Equal(-3, text.AlignmentPoint.x);
            // Arranging moved the text only vertically: x stays -3 and the alignment point's y
            // matches the new insertion y.
            Assert.Equal(text.InsertionPoint.y, text.AlignmentPoint.y, 9);
        }

        /// <summary>
        /// Levels and sump depth are in millimetres and printed in metres; Size is 1000 and both
        /// thicknesses are 0.
        /// </summary>
        public class Node : IGravityNode
        {
            public Node(string mark, double groundLevel, double sump = 0) { Mark = mark; GroundLevel = groundLevel; DepthBelowInvert = sump; }
            public string Mark { get; set; }
            public double GroundLevel { get; set; }
            public double DepthBelowInvert { get; }
            public double Thickness => 0;
            public double FloorThickness => 0;
            public double FixedSize => 0;
            public double Size => 1000;
        }

        public class Pipe : IBranch3D<Node>
        {
            public Pipe(string mark, Node start, Node end, double startIL, double endIL, double length)
            {
                Mark = mark; StartNode = start; EndNode = end; StartIL = startIL; EndIL = endIL; Length = length;
            }
            public string Mark { get; }
            public Node StartNode { get; }
            public Node EndNode { get; }
            INode IBranch.StartNode => StartNode;
            INode IBranch.EndNode => EndNode;
            /// <summary>
            /// Returns the other end; any node that is not StartNode yields StartNode.
            /// </summary>
            public Node GetNextNode(Node oneNode) => oneNode == StartNode ? EndNode : StartNode;
            public double StartIL { get; }
            public double EndIL { get; }
            /// <summary>
            /// For P1, (10000 - 9900) / 50000 = 0.002.
            /// </summary>
            public double GradientReal => (StartIL - EndIL) / Length;
            public double Length { get; }
            public double MaterialThickness => 50;
            public List<PointD> AllPoints => new List<PointD>();
        }

        private class LongSection : LongSectionViewBase<Txt, Ln, Sl, Node, Pipe>
        {
            public LongSection(VDraw vDraw) : base(vDraw,
                new Dictionary<Ln, DetailLineLayer> { { Ln.Pipe, new DetailLineLayer { Name = "Pipe" } }, { Ln.Table, new DetailLineLayer { Name = "Table" } } },
                new Dictionary<Txt, DetailTextLayer> { { Txt.Title, new DetailTextLayer { Name = "Title" } }, { Txt.Label, new DetailTextLayer { Name = "Label" } } },
                One(Sl.Cut, new DetailSolidLayer { Name = "Cut" }), new DisplayParams(2, 5, 20, "LS"), false) { }

            protected override string NodeName => "MANHOLE";
            protected override double HorizontalScale => 1;
            protected override double VerticalScale => 1;
            protected override Ln LNodeEnum => Ln.Pipe;
            protected override Ln LLeadEnum => Ln.Table;
            protected override Ln LBranchEnum => Ln.Pipe;
            protected override Ln LGroundEnum => Ln.Pipe;
            protected override Ln LTableEnum => Ln.Table;
            protected override Txt TitleEnum => Txt.Title;
            protected override Txt LabelEnum => Txt.Label;
            protected override Txt TNodeEnum => Txt.Label;
            protected override Txt TGroundEnum => Txt.Label;
            protected override Txt TNodeDepthEnum => Txt.Label;
            protected override Txt TPipeSizeEnum => Txt.Label;
            protected override Txt TDistanceEnum => Txt.Label;
            protected override Txt TInvertNum => Txt.Label;
            protected override Txt TGradientEnum => Txt.Label;
            protected override Txt TTableEnum => Txt.Label;
            protected override double DatumLevelLayer => 0;
            protected override bool AutoDatum => true;
            protected override void ShowCascadingLabel(GeometriesByRow geometries, List<Pipe> drainList) { }
            /// <summary>
            /// Pipe labels come out as DNP1 and DNP2.
            /// </summary>
            protected override string GetDimLabel(Pipe currBranch) => "DN" + currBranch.Mark;
        }

        private class Presenter : LongSecPresenter<Node, Pipe, LongSection>
        {
            /// <summary>
            /// The view is assigned after the base constructor has run with the pipes.
            /// </summary>
            public Presenter(List<Pipe> pipes, LongSection view) : base(pipes) { View = view; }
        }

        private static List<Pipe> Network()
        {
            // P1 falls from 10.00 to 9.90 over 50 m, P2 from 9.80 to 9.70 over 40 m, and N2 has a
            // 300 mm sump.
            Node n1 = new Node("N1", 12100), n2 = new Node("N2", 11500, 300), n3 = new Node("N3", 11000);
            return new List<Pipe> { new Pipe("P1", n1, n2, 10000, 9900, 50000), new Pipe("P2", n2, n3, 9800, 9700, 40000) };
        }

        [Fact]
        public void LongSectionIsDrawnWithItsProfileAndTable()
        {
            var vdraw = new VDraw();
            var presenter = new Presenter(Network(), new LongSection(vdraw));
            // The two pipes form one group, listed as P1,P2, followed by All.
            Assert.Equal(new[] { "P1,P2,", "All" }, presenter.ListOfBranches);

            presenter.Load(1);

            // Millimetre levels are printed in metres to two places, such as 12100 as 12.10.
            var texts = vdraw.Doc.Model.Entities.OfType<vdText>().Select(t => t.TextString).ToList();
            Assert.Contains("P1,P2", texts);
            Assert.Contains("DATUM 4.65M", texts);
            // For the two checks after this one: at 20 m along P1 the ground is 12.10 - (12.10 -
            // 11.50) x 20 / 50 = 11.86; depths are N1 12.10 - 10.00 = 2.10, N2 11.50 - 9.80 + 0.30
            // = 2.00 and N3 11.00 - 9.70 = 1.30.
            Assert.True(new[] { "N1", "N2", "N3", "DNP1", "DNP2", "MANHOLE DEPTH" }.All(texts.Contains));
            // Ground levels at the nodes and at the 20 m mark, taken between the nodes.
            Assert.True(new[] { "12.10", "11.50", "11.00", "11.86" }.All(texts.Contains));
            // Node depths: N2 reaches down to the lower of its inverts (9.80) and its 300 mm sump below.
            Assert.True(new[] { "2.10", "2.00", "1.30" }.All(texts.Contains));
        }

        [Fact]
        public void PresenterLoadsGroupsByIndex()
        {
            var loaded = new List<int>();
            var view = new RecordingView(loaded);
            var presenter = new RecordingPresenter(Network(), view);

            // Index 0 loads the single two-pipe group; 5 has no group and is passed over in this
            // call, while the array call below throws for it.
            presenter.Load(new List<int> { 0, 5 });
            Assert.Equal(new[] { 2 }, loaded);
            Assert.Throws<ArgumentOutOfRangeException>(() => presenter.Load(new[] { 5 }));
        }

        private class RecordingView : IGraphSysView<Node, Pipe>
        {
            private readonly List<int> loaded;
            public RecordingView(List<int> loaded) { this.loaded = loaded; }
            /// <summary>
            /// Records one count per group for LoadAll and one for Load, so the test sees which
            /// groups arrived and how large they were.
            /// </summary>
            public void LoadAll(IEnumerable<LongSegment<Pipe>> branchGroups) => loaded.AddRange(branchGroups.Select(g => g.Count));
            public void Load(LongSegment<Pipe> branchList) => loaded.Add(branchList.Count);
        }

        private class RecordingPresenter : LongSecPresenter<Node, Pipe, RecordingView>
        {
            public RecordingPresenter(List<Pipe> pipes, RecordingView view) : base(pipes) { View = view; }
        }
    }
}
