/*
 * Builds a long-section profile drawing in a VectorDraw control from one or more chains of
 * branches. For each segment, LoadAll sets CurrBranchList, then builds the parts as VGeometry: a
 * label table, a Y-axis elevation scale, column lines, the branch outlines and a title. It scales
 * them by HorizontalScale and VerticalScale, wraps them in a selection and stacks the selections
 * in the model. DatumLevelM reads CurrBranchList, so that must be set before any table code runs.
 * The mouse handlers and VDraw_DrawAfter all work from the ClashLocation points, and HighlightPipe
 * records the IDs of the outline polylines it adds in pipes so they can be removed later.
 */
using DALSARIO.Geometry;
using DALSARIO.OutputBase.Detailing;
using DALSARIO.Utilities.Extension;
using DALSARIO.Utilities.Utils;
using DALSARIO.VectorDrawUtilities;
using DALSARIO.VectorDrawUtilities.Constants;
using DALSARIO.VectorDrawUtilities.Convertor;
using DALSARIO.VectorDrawUtilities.Entity;
using DALSARIO.VectorDrawUtilities.WinForm;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using VectorDraw.Geometry;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;

using Geom = VectorDraw.Geometry;

namespace DALSARIO.OutputBase.View
{
    using WarningSignDrawer = WarningSign;

    public abstract partial class LongSectionViewBase<TExtEnum, LExtEnum,SExtEnum, U, T>
        : VDrawViewBase<TExtEnum, LExtEnum,SExtEnum>, IGraphSysView<U, T>
        where TExtEnum : struct, Enum
        where LExtEnum : struct, Enum
        where SExtEnum : struct, Enum
        where U : NodeBranchCompute.Data.IGravityNode
        where T : NodeBranchCompute.Data.IBranch3D<U>
    {
        /// <summary>
        /// Spacing of Y-axis ticks when DisplayParam.YDetailInterval is zero. Levels are in
        /// millimetres, so 5000 gives a tick every 5 m, labelled "20", "25" and so on.
        /// </summary>
        private static double DefaultElevationInterval = 5000;
        /// <summary>
        /// Fixed height that Draw2DBranchFixSize adds above the invert levels. As a static in a
        /// generic class, it is shared by every instance of the same closed generic type.
        /// </summary>
        protected static double BranchSize = 300;
        #region Property

        protected abstract String NodeName { get; }

        protected abstract double HorizontalScale { get; }

        protected abstract double VerticalScale { get; }

        protected abstract LExtEnum LNodeEnum { get; }
        protected abstract LExtEnum LLeadEnum{ get; }
        protected abstract LExtEnum LBranchEnum { get; }
        protected abstract LExtEnum LGroundEnum { get; }
        protected abstract LExtEnum LTableEnum { get; }
        protected abstract TExtEnum TitleEnum { get; }
        protected abstract TExtEnum LabelEnum { get; }
        protected abstract TExtEnum TNodeEnum { get; }
        protected abstract TExtEnum TGroundEnum { get; }
        protected abstract TExtEnum TNodeDepthEnum { get; }
        protected abstract TExtEnum TPipeSizeEnum { get; }
        protected abstract TExtEnum TDistanceEnum { get; }
        protected abstract TExtEnum TInvertNum { get; }
        protected abstract TExtEnum TGradientEnum { get; }
        protected abstract TExtEnum TTableEnum { get; }
        /// <summary>
        /// Datum in metres, returned unchanged by DatumLevelM when AutoDatum is false.
        /// </summary>
        protected abstract double DatumLevelLayer { get; }
        protected abstract bool AutoDatum { get; }

        /// <summary>
        /// Called from GetGeometriesByRow after the ground-level row is filled and before the
        /// gradient row.
        /// </summary>
        protected abstract void ShowCascadingLabel(GeometriesByRow geometries, List<T> drainList);

        /// <summary>
        /// Supplies the text that ShowDimensionLabel places in the Size row.
        /// </summary>
        protected abstract string GetDimLabel(T currBranch);

        /// <summary>
        /// Width of the rectangle that NodeRect centres on currX.
        /// </summary>
        protected double NodeSize = 600;

        /// <summary>
        /// Drawing points that carry an error or warning. VDraw_DrawAfter draws a sign at each one,
        /// and the mouse handlers hit-test them. LoadAll clears the dictionary before each rebuild.
        /// </summary>
        public Dictionary<gPoint, ClashInfo> ClashLocation = new Dictionary<gPoint, ClashInfo>();

        /// <summary>
        /// Maps a mark to the VectorDraw IDs of the outline polylines HighlightPipe added for it,
        /// so ClearHighlightPipe can find and remove them.
        /// </summary>
        private Dictionary<String, List<int>> pipes;

        /// <summary>
        /// When null or returning true for a branch, BranchLevel draws that branch as a 2D box;
        /// when it returns false, as a single line.
        /// </summary>
        protected DrawBranchFunc DrawBranch;
        #endregion
        protected LongSectionViewBase(
            VDraw vDraw,
            Dictionary<LExtEnum, Parameters.DetailLineLayer> detailLineLayers,
            Dictionary<TExtEnum,Parameters. DetailTextLayer> textLayers,
            Dictionary<SExtEnum,Parameters. DetailSolidLayer> solidLayers,
            DisplayParams displayParam,
            bool shoXYRatio
            )
            : base(vDraw,  detailLineLayers, textLayers ,solidLayers )
        {
            this.ShowXYRatio = shoXYRatio;

            this.DisplayParam = displayParam;
            // TableItem maps each TableEnum member to its integer value, which serves as the row
            // index passed to GeometriesByRow.Add.
            this.TableItem = LongSectionViewBase<TExtEnum, LExtEnum, SExtEnum,U,T>.PopulateTableItem();

            pipes = new Dictionary<string, List<int>>();

            // Both sign drawers are created once against the document and reused on every redraw
            // by VDraw_DrawAfter.
            this.errorSignDrawer = new WarningSign(vDraw.Doc);
            this.errorSignDrawer.Init(Color.Black, Color.Red, Color.Red, "Error");
            this.warningSignDrawer = new WarningSign(vDraw.Doc);
            this.warningSignDrawer.Init(Color.Black, Color.Yellow, Color.Yellow, "Warning");

            // The handlers hook the VDraw property from the base class. Left clicks clear the
            // highlight, and clicks or hovers near a clash point react.
            VDraw.MouseDown += new MouseEventHandler(vDraw_MouseDown);
            VDraw.MouseMove += new MouseEventHandler(VDraw_MouseMove);
        }

        /// <summary>
        /// Parses each enum name back to its value, giving Datum→0 through WaterLevel→9. Adding a
        /// member adds a table row automatically.
        /// </summary>
        private static Dictionary<TableEnum, int> PopulateTableItem()
        {
            var outgoingItem = new Dictionary<TableEnum, int>();
            foreach (var itemString in Enum.GetNames(typeof(TableEnum)))
            {
                var itemInt = (int)Enum.Parse(typeof(TableEnum), itemString);
                var itemEnum = (TableEnum)itemInt;
                outgoingItem.Add(itemEnum, itemInt);
            }

            return outgoingItem;
        }

        #region Detail Drawing component

        protected Dictionary<TableEnum, int> TableItem { get; set; }
        private DisplayParams DisplayParam { get; }

        /// <summary>
        /// Segment currently being built. LoadAll sets it before ConstructVDrawObjects, and
        /// DatumLevelM reads it whenever AutoDatum is true.
        /// </summary>
        protected LongSegment<T> CurrBranchList { get; set; }

        public bool ShowXYRatio { get; }


        #endregion
        /// <summary>
        /// Rebuilds the whole view. It clears clash points and the drawing, builds and scales one
        /// selection per segment, adds every figure to the model, then arranges the selections
        /// vertically and zooms to fit.
        /// </summary>
        public void LoadAll(IEnumerable<LongSegment<T>> branchGroups)
        {

            ClearClashLocation();

            VDraw.ClearAll(false);
           var entities = new List<vdSelection>();

            var index = 0;
            foreach (var segment in branchGroups)
            {
                this.CurrBranchList = segment;
                List<VGeometry> bubbleList = this.ConstructVDrawObjects(segment);
                // Applies the horizontal and vertical factors to every geometry of the segment at
                // once, so all building code before this works in unscaled millimetres.
                vdEntities ents = this.ProperScaling(bubbleList, new PointD(this.HorizontalScale, this.VerticalScale));
                // The running index is passed with LongSectInfo.XPropKey, so each segment's
                // selection carries its position in the input order.
                vdSelection edge = this.ConstructVdSelectionBox(ents, LongSectInfo.XPropKey, index);
                entities.Add(edge);
                index++;
            }

            // Figures are added only after every segment is built, so that ArrangeSelections can
            // then move the finished selections.
            foreach (var en in entities)
            {
                foreach (vdFigure figure in en)
                {
                    VDraw.Doc.Model.Entities.Add(figure);
                }
            }

            // Selections are spaced by VerticalScale times Offset. The selector returns the
            // selection itself, and the callback does nothing.
            this.ArrangeSelections(entities, this.VerticalScale * this.Offset, selection => selection, selection => { });
            VDraw.ZoomExtent();
            VDraw.Refresh();
        }

        /// <summary>
        /// Datum in millimetres, the unit of all levels in the drawing. For example, 18.4 m gives
        /// 18400.
        /// </summary>
        private double DatumLevelMM
        {
            get
            {
                return this.DatumLevelM * 1000;
            }
        }

        private double DatumLevelM
        {
            get
            {

                // Auto datum sits 5 m below the lowest BottomElevation: a minimum of 23400 mm
                // gives 23.4 − 5 = 18.4 m. An empty CurrBranchList makes Min throw
                // InvalidOperationException.
                return this.AutoDatum
                    ? this.CurrBranchList.Min(x => x.BottomElevation) / 1000 - 5
                    : this.DatumLevelLayer;
            }
        }

        private List<VGeometry> ConstructVDrawObjects(LongSegment<T> edgeList)
        {
            // A non-positive XDetailInterval becomes infinity, so the interval loops in the label
            // and column code never run and only segment ends get labels and lines.
            double interval = this.DisplayParam.XDetailInterval > 0 ? this.DisplayParam.XDetailInterval : double.PositiveInfinity;
            var geometrys = new List<VGeometry>();
            // The table and branches are added before AddTitle, because the title is placed from
            // the bounding box of everything already in the list.
            geometrys.AddRange(this.LabelingTable(edgeList.Segments, interval));
            geometrys.AddRange(this.GenerateBranchList(edgeList));
            this.AddTitle(geometrys, edgeList.Segments);
            return geometrys;
        }

        /// <summary>
        /// A scale above 1 is printed as "N:1"; otherwise its reciprocal is printed as "1:N". For
        /// example, H 0.002 and V 0.01 give "HORIZONTAL SCALE 1:500  VERTICAL SCALE 1:100".
        /// </summary>
        private string GetScaleText()
        {
            string result;
            if (this.HorizontalScale > 1)
            {
                result = @"HORIZONTAL SCALE " + (this.HorizontalScale).ToString() + ":1";
            }
            else
            {
                result = @"HORIZONTAL SCALE 1:" + (1 / this.HorizontalScale).ToString("N0");
            }


            if (this.VerticalScale > 1)
            {
                result += @"  VERTICAL SCALE " + (this.VerticalScale).ToString() + ":1";
            }
            else
            {
                result += @"  VERTICAL SCALE 1:" + (1 / this.VerticalScale).ToString("N0");
            }

            return result;
        }

        /// <summary>
        /// Prints H/V as one ratio: 0.002/0.01 gives 0.2.
        /// </summary>
        private string GetScaleText2()
        {
            return $"Horizontal/Vertical Draw Ratio: {(HorizontalScale / VerticalScale).ToString()}";
        }

        /// <summary>
        /// Places the section name centred under the bounding box, 1.5 title text heights below its
        /// bottom, and places the scale note at the box's left edge at the same Y.
        /// </summary>
        private void AddTitle(List<VGeometry> geometrys, List<T> entities)
        {
            var rect = geometrys.GetRectBound(false);
            double titleY = rect.Bottom - 1.5 * this.TextLayers[this.TitleEnum].TextHeight;
            var title = this.CreateText(rect.Centroid().X, titleY, GenerateSectionName(entities, ","), this.TitleEnum);

            geometrys.Add(title);


            var scaleNotation = this.CreateText(rect.Left, titleY, this.ShowXYRatio ? this.GetScaleText2() : this.GetScaleText(), this.LabelEnum);

            geometrys.Add(scaleNotation);
        }

        /// <summary>
        /// Converts millimetres to metres with DisplayParam.NDecimals places: 12345 with 2 decimals
        /// gives "12.35" (culture formatting applies). Distance labels use it too.
        /// </summary>
        protected string LevelM(double levelMM)
        {
            var asMeter = levelMM / 1000;
            return asMeter.ToString("N" + DisplayParam.NDecimals);
        }

        protected string ToParamDecimal(double val)
        {
            return val.ToString("N" + DisplayParam.NDecimals);
        }
        /// <summary>
        /// Deepest ComputedDepth plus 5% of the datum in millimetres. With depths up to 3000 and a
        /// datum of 18400, the result is 3000 + 920 = 3920.
        /// </summary>
        private double UpOffset(List<T> pipes)
        {
            return (pipes.Max(p => p.ComputedDepth) + 0.05 * this.DatumLevelMM);
        }

        /// <summary>
        /// Outlines a node as a NodeSize-wide box centred on currX, from node.GroundLevel down to
        /// il. p1–p2 lies at ground level, p3–p4 lies at il, and p2–p3 and p1–p4 are the sides.
        /// </summary>
        protected virtual IEnumerable<VGeometry> NodeRect(U node, double il, double currX)
        {
            var p1 = new PointD(currX - this.NodeSize / 2, node.GroundLevel);
            var p2 = new PointD(currX + this.NodeSize / 2, node.GroundLevel);
            var p3 = new PointD(currX + this.NodeSize / 2, il);
            var p4 = new PointD(currX - this.NodeSize / 2, il);

            var left = this.CreateLine(p1, p2, this.LNodeEnum);
            var bottom = this.CreateLine(p2, p3, this.LNodeEnum);
            var right = this.CreateLine(p3, p4, this.LNodeEnum);
            var top = this.CreateLine(p1, p4, this.LNodeEnum);
            return new List<VGeometry>() { left, bottom, right, top };
        }

        /// <summary>
        /// Overridable hook for extra geometry at a branch; the default adds nothing.
        /// </summary>
        protected virtual IEnumerable<VGeometry> DrawIntersectingElement(double currX, LongSegment<T> longSegment, T branch)
        {
            return new List<VGeometry>();
        }

        protected List<VGeometry> CreatePolyLine(LExtEnum lineENum, params PointD[] pts)
        {
            return this.CreatePolyLine(lineENum, pts.ToList());
        }

        /// <summary>
        /// Always returns a one-element list holding a closed polyline on layer "Line_" plus the
        /// enum name, using that layer's line-type scale. Callers that need an open line reset
        /// Flag.
        /// </summary>
        protected List<VGeometry> CreatePolyLine(LExtEnum lineENum, List<PointD> pts)
        {
            var resultList = new List<VGeometry>();

            var vPolyLine = this.VDraw.CreatePolyline();
            vPolyLine.Flag = PolylineFlagType.Closed;
            vPolyLine.LayerName = "Line_" + lineENum;
            vPolyLine.LineTypeScale = this.LineLayers[lineENum].LineTypeScale;

            foreach (var pt in pts) { vPolyLine.VertexList.Add(GeometryConvert.ToGPoint(pt)); }
            resultList.Add(vPolyLine);

            return resultList;
        }

        /// <summary>
        /// Treats invert levels within 0.01 mm as equal, so 1000.00 and 1000.005 count as no drop.
        /// </summary>
        private static bool GotDrop(double previousIL, double currIL)
        {
            return Epsilon.IsNotEqual(previousIL, currIL, 1.0E-2);
        }

        /// <summary>
        /// Water-level hooks; the base does nothing, and subclasses add their own geometry to the
        /// list passed in.
        /// </summary>
        protected virtual void CreateFirstTxtWater(double currX, LongSegment<T> branches, List<VGeometry> geometries)
        {
        }

        protected virtual void CreateSecondTxtWater(double currX, T branch, List<VGeometry> geometries)
        {
        }

        protected virtual void CreateFirstTxtWater2(double currX, T branch, List<VGeometry> geometries)
        {
        }

        protected virtual void WaterLevel(double currX, T drain, List<VGeometry> geometries)
        {

        }


        /// <summary>
        /// Ground profile points per branch, set from outside the class.
        /// </summary>
        public Dictionary<T, List<PointD>> GroundLevels { get;set; }


        /// <summary>
        /// Splits a point sequence into separate open ground polylines wherever Y is NaN. A, B,
        /// NaN, C, D gives [A,B] and [C,D]; leading or repeated NaNs create no empty polyline.
        /// </summary>
        protected IEnumerable<VPolyline> CreatePolylines(IEnumerable<PointD> points)
        {
            var polylines = new List<VPolyline>();
            var buffer = new List<PointD>();
            foreach (var pt in points)
            {
                if (double.IsNaN(pt.Y))
                {
                    if (buffer.Count > 0)
                    {
                        // Single and the cast depend on CreatePolyLine returning exactly one
                        // VPolyline; the closed flag it sets is changed back to open here.
                        var poly = (VPolyline)this.CreatePolyLine(this.LGroundEnum, buffer.ToList()).Single();
                        poly.Flag = PolylineFlagType.Open;
                        polylines.Add(poly);

                        // ToList has already copied the points, so the buffer can be reused for
                        // the next run.
                        buffer.Clear();
                    }
                }
                else
                {
                    buffer.Add(pt);
                }
            }

            // Emits the final run when the sequence does not end with NaN.
            if (buffer.Count > 0)
            {
                var poly = (VPolyline)this.CreatePolyLine(this.LGroundEnum, buffer.ToList()).Single();
                poly.Flag = PolylineFlagType.Open;
                polylines.Add(poly);
            }

            return polylines;
        }

        /// <summary>
        /// Linear interpolation along the branch. StartIL 10000, EndIL 9000, Length 50000 at offset
        /// 10000 gives 10000 − 1000 × 0.2 = 9800. A zero Length yields a non-finite double, not an
        /// exception.
        /// </summary>
        protected virtual double GetInvertLevelAt(T sewer, double offset)
        {
            return sewer.StartIL + (sewer.EndIL - sewer.StartIL) * (offset / sewer.Length);
        }

        protected virtual List<VGeometry> BranchLevel(double currX, T branch)
        {
            // Null DrawBranch means every branch is drawn in 2D.
            return this.DrawBranch == null || this.DrawBranch(branch) ? this.Draw2DBranchFixSize(currX, branch) : this.Draw1DBranch(currX, branch);
        }

        /// <summary>
        /// A single sloped line from the start invert level to the end invert level over the branch
        /// length.
        /// </summary>
        protected List<VGeometry> Draw1DBranch(double currX, T sewer)
        {
            var bottomLeft = new PointD(currX, sewer.StartIL);
            var topRight = new PointD(currX + sewer.Length, sewer.EndIL);

            return new List<VGeometry>()
                   {
                       this.CreateLine(bottomLeft, topRight, this.LBranchEnum)
                   };
        }

        /// <summary>
        /// Parallelogram following the invert slope with a constant height of BranchSize. Starting
        /// at x 0 with StartIL 10000 and EndIL 9000, the top corners are at 10300 and 9300.
        /// </summary>
        protected List<VGeometry> Draw2DBranchFixSize(double currX, T branch)
        {
            var topLeft = new PointD(currX, branch.StartIL + BranchSize);
            var topRight = new PointD(currX + branch.Length, branch.EndIL + BranchSize);
            var bottomLeft = new PointD(currX, branch.StartIL);
            var bottomRight = new PointD(currX + branch.Length, branch.EndIL);

            VGeometry topLine = this.CreateLine(topLeft, topRight, this.LBranchEnum);
            VGeometry bottomLine = this.CreateLine(bottomLeft, bottomRight, this.LBranchEnum);
            VGeometry leftLine = this.CreateLine(topLeft, bottomLeft, this.LBranchEnum);
            VGeometry rightLine = this.CreateLine(topRight, bottomRight, this.LBranchEnum);

            return new List<VGeometry>() { topLine, bottomLine, leftLine, rightLine };
        }

        /// <summary>
        /// Fills every table row for one segment; the shown calls each add text to the row that
        /// TableItem gives for their label kind. X positions are chainage along the segment, and Y
        /// is set later by GeometriesByRow.Process.
        /// </summary>
        private GeometriesByRow GetGeometriesByRow(List<T> edges, double interval)
        {
            #region Initialize
            var result = new GeometriesByRow();

            this.AddLeadLine(result, edges, interval);
            this.ShowNodeLabel(result, edges);
            this.AddILLabel(result, edges, interval);
            this.AddOutgoingILLabel(result, edges);
            this.AddGroundLevelLabel(result, edges, interval);
            this.ShowCascadingLabel(result, edges);
            this.ShowGradientlabel(result, edges);
            this.AddSumpDepth(result, edges);
            this.AddDistanceLabel(result, edges, interval);
            this.AddWaterLevelLabel(result, edges);
            #endregion
            return result;
        }

        /// <summary>
        /// AddTableLabel, AddYAxisIndicator and AddTableColLine are iterators, and Concat is
        /// deferred, so their code, including DatumLevelMM reads, runs only when
        /// ConstructVDrawObjects enumerates the result with AddRange while CurrBranchList is still
        /// this segment.
        /// </summary>
        private IEnumerable<VGeometry> LabelingTable(List<T> edges, double interval)
        {
            var geometries = GetGeometriesByRow(edges, interval);
            var tableItems = this.AddTableLabel(geometries, edges);
            var elevationItems = this.AddYAxisIndicator(geometries, edges);
            var vLines = this.AddTableColLine(geometries, edges, interval);

            var bigResults = tableItems
                .Concat(elevationItems)
                .Concat(vLines)
                .Concat(geometries.Process(this.DatumLevelMM, this.TableRowSpace));

            return bigResults;
        }

        protected delegate bool DrawBranchFunc(T branch);

        /// <summary>
        /// Values are row indexes from 0 upward, and descriptions are row captions unless
        /// GetDescriptionString overrides them. AddTableLabel indexes captions 0..Count−1, so the
        /// values must stay contiguous from 0.
        /// </summary>
        protected enum TableEnum
        {
            [System.ComponentModel.Description("Datum")]
            Datum = 0,
            [System.ComponentModel.Description("Node")]
            ManHole = 1,
            [System.ComponentModel.Description("GROUND LEVEL")]
            GroundLevel = 2,
            [System.ComponentModel.Description("INCOMING INVERT LEVEL")]
            IncomingIL = 3,
            [System.ComponentModel.Description("GRADIENT LEVEL")]
            Gradient = 4,
            [System.ComponentModel.Description("OUTGOING INVERT LEVEL")]
            OutgoingIL = 5,
            [System.ComponentModel.Description("SUMP DEPTH LEVEL")]
            SumpDepthLevel = 6,
            [System.ComponentModel.Description("DISTANCE LEVEL")]
            Distance = 7,
            [System.ComponentModel.Description("SIZE")]
            Size = 8,
            [System.ComponentModel.Description("WATER LEVEL (m)")]
            WaterLevel = 9,
        }

        private string GetDescriptionString(TableEnum tableEnum)
        {
            switch (tableEnum)
            {
                case TableEnum.Datum:
                    // Shows the datum in metres to two decimals, for example "DATUM 18.40M". This
                    // reads DatumLevelM, so CurrBranchList must be set when AutoDatum is true.
                    return "DATUM " + this.DatumLevelM.ToString("0.00") + "M";
                case TableEnum.ManHole:
                    return this.NodeName;
                case TableEnum.SumpDepthLevel:
                    return this.NodeName + " DEPTH";
                default:
                    return EnumUtils.Description(tableEnum);
            }
        }

        /// <summary>
        /// Keyed by enum value, so AddTableLabel can look up captions by row number.
        /// </summary>
        private Dictionary<int, String> GetLabelList()
        {
            var labelList = new Dictionary<int, string>();

            foreach (var itemString in Enum.GetNames(typeof(TableEnum)))
            {
                var itemInt = (int)Enum.Parse(typeof(TableEnum), itemString);
                var itemEnum = (TableEnum)itemInt;
                labelList.Add(itemInt, this.GetDescriptionString(itemEnum));
            }
            return labelList;
        }

        /// <summary>
        /// Writes "0.00" at the start, then a label at each multiple of interval, plus one at every
        /// segment end. With interval 20000 and lengths 30000 and 25000, labels fall at 0, 20000,
        /// 30000, 40000 and 55000, printed in metres. A multiple landing on an end gets both
        /// labels.
        /// </summary>
        private void AddDistanceLabel(GeometriesByRow geometries, List<T> SewerList, double interval)
        {
            var labelingDistance = interval;

            //Left
            VText firstDis = CreateText(new PointD(0, 0), "0.00", this.TDistanceEnum);
            // The width-factor adjustment is applied before the text is turned vertical with a π/2
            // rotation; every vertical label here follows the same order.
            RotationSpecialHandle(firstDis);

            firstDis.Rotation = Math.PI / 2;
            geometries.Add(TableItem[TableEnum.Distance], firstDis);

            double accLength = 0;

            foreach (var sewer in SewerList)
            {
                accLength += sewer.Length;
                for (; labelingDistance <= accLength; labelingDistance += interval)
                {
                    var disText = CreateText(new PointD(labelingDistance, 0), this.LevelM(labelingDistance), this.TDistanceEnum);

                    RotationSpecialHandle(disText);
                    disText.Rotation = Math.PI / 2;
                    geometries.Add(TableItem[TableEnum.Distance], disText);
                }
                var last = CreateText(new PointD(accLength, 0), this.LevelM(accLength), this.TDistanceEnum);
                RotationSpecialHandle(last);
                last.Rotation = Math.PI / 2;
                geometries.Add(TableItem[TableEnum.Distance], last);
            }
        }

        protected virtual void AddWaterLevelLabel(GeometriesByRow geometries, List<T> drains)
        {
        }

        /// <summary>
        /// Prints the reciprocal rounded to a whole number: 0.004 gives "1:250", and a negative
        /// gradient gives a negative ratio.
        /// </summary>
        private static string ShowGradientRatio(double gradient)
        {
            double ratio = 1 / gradient;
            return "1:" + ratio.ToString("0");
        }

        /// <summary>
        /// Centres each branch's gradient at its mid-chainage, bottom-justified on the row.
        /// </summary>
        protected void ShowGradientlabel(GeometriesByRow geometries, List<T> SewerList)
        {
            double currX = 0;
            foreach (var sewer in SewerList)
            {
                VText text = CreateText(new PointD(currX + sewer.Length / 2, 0), ShowGradientRatio(sewer.GradientReal), this.TGradientEnum);

                text.VerticalJustify = TextVerticalJustificationFlag.Bottom;
                geometries.Add(TableItem[TableEnum.Gradient], text);

                currX += sewer.Length;
            }
        }

        /// <summary>
        /// Labels the interpolated invert level at each interval chainage, then the branch's EndIL
        /// at its end.
        /// </summary>
        protected void AddILLabel(GeometriesByRow geometries, List<T> SewerList, double interval)
        {
            double labelingIL = interval;
            double accLength = 0;
            foreach (var sewer in SewerList)
            {
                accLength += sewer.Length;
                for (; labelingIL <= accLength; labelingIL += interval)
                {
                    // Converts overall chainage to an offset within the current branch: with
                    // lengths 30000 and 25000, chainage 40000 gives 40000 − 55000 + 25000 = 10000
                    // into the second branch.
                    var distance = labelingIL - accLength + sewer.Length;
                    var il = this.GetInvertLevelAt(sewer, distance);
                    {
                        var IL_Num = this.CreateText(new PointD(labelingIL, 0), this.LevelM(il), this.TInvertNum);
                        RotationSpecialHandle(IL_Num);
                        IL_Num.Rotation = Math.PI / 2;
                        geometries.Add(TableItem[TableEnum.IncomingIL], IL_Num);
                    }
                }

                var endIL = sewer.EndIL;
                var el_Num = this.CreateText(new PointD(accLength, 0), this.LevelM(endIL), this.TInvertNum);
                RotationSpecialHandle(el_Num);
                el_Num.Rotation = Math.PI / 2;
                geometries.Add(TableItem[TableEnum.IncomingIL], el_Num);
            }
        }

        /// <summary>
        /// Calls Scale with the current WidthFactor, then sets WidthFactor to its reciprocal, so
        /// 0.8 becomes 1.25.
        /// </summary>
        public static void RotationSpecialHandle(VText firstText)
        {
            firstText.Scale(firstText.WidthFactor);
            firstText.WidthFactor = 1 / firstText.WidthFactor;
        }

        /// <summary>
        /// Labels each branch's StartIL at its starting chainage. At a node, the previous branch's
        /// end level in the incoming row and this branch's start level share the same X.
        /// </summary>
        private void AddOutgoingILLabel(GeometriesByRow geometries, List<T> pipeList)
        {
            double accLength = 0;
            foreach (var sewer in pipeList)
            {
                var nodeIL = sewer.StartIL;
                var il_Num = this.CreateText(new PointD(accLength, 0), this.LevelM(nodeIL), this.TInvertNum);
                RotationSpecialHandle(il_Num);
                il_Num.Rotation = Math.PI / 2;
                geometries.Add(TableItem[TableEnum.OutgoingIL], il_Num);
                accLength += sewer.Length;
            }
        }

        /// <summary>
        /// Puts the size label a quarter of the way along the branch, bottom-justified in the Size
        /// row.
        /// </summary>
        private void ShowDimensionLabel(GeometriesByRow geometries, List<T> branchList, double currX, T currBranch)
        {
            var dimLabel = this.GetDimLabel(currBranch);

            VText text = CreateText(new PointD(currX + currBranch.Length / 4, 0), dimLabel, this.TPipeSizeEnum);
            text.VerticalJustify = TextVerticalJustificationFlag.Bottom;
            geometries.Add(TableItem[TableEnum.Size], text);
        }

        /// <summary>
        /// Row count equals the number of TableEnum members, currently 10.
        /// </summary>
        public int TableLine()
        {
            return this.GetLabelList().Count;
        }

        private IEnumerable<VGeometry> AddTableColLine(GeometriesByRow geometries, List<T> SewerList, double interval)
        {
            // bottom is the Y of the last row, and bottom2 the Y of the row before it.
            var bottom = geometries.GetY(this.TableLine() - 1, this.DatumLevelMM, this.TableRowSpace);
            var bottom2 = geometries.GetY(this.TableLine() - 2, this.DatumLevelMM, this.TableRowSpace);

            // Interval lines stop at bottom2, while the start line and each segment-end line run
            // down to bottom.
            VLine vLine = CreateLine(new PointD(0, this.DatumLevelMM), new PointD(0, bottom), this.LTableEnum);
            yield return vLine;

            double labelingCol = interval;
            double accLength = 0;

            foreach (var sewer in SewerList)
            {
                accLength += sewer.Length;
                for (; labelingCol <= accLength; labelingCol += interval)
                {

                    VLine over = CreateLine(new PointD(labelingCol, this.DatumLevelMM), new PointD(labelingCol, bottom2), this.LTableEnum);
                    yield return over;
                }

                var last = CreateLine(new PointD(accLength, this.DatumLevelMM), new PointD(accLength, bottom), this.LTableEnum);
                yield return last;
            }
        }

        /// <summary>
        /// Rows are 2.5 table text heights apart: a height of 250 gives 625.
        /// </summary>
        private double TableRowSpace
        {
            get
            {
                return 2.5 * this.TextLayers[this.TTableEnum].TextHeight;
            }
        }


        /// <summary>
        /// Widest caption width, multiplied by VerticalScale/HorizontalScale and by 1.2 as a
        /// margin. A width of 2000 with V 0.01 and H 0.002 gives 2000 × 5 × 1.2 = 12000.
        /// </summary>
        private double GetMinRowSize(Dictionary<int, string> labelList)
        {
            double length = double.NegativeInfinity;

            foreach (var text in labelList)
            {
                length = Math.Max(this.CreateText(0, 0, text.Value, this.TTableEnum).BoundingBox.Width, length);
            }

            return length * (this.VerticalScale / this.HorizontalScale) * 1.2;

        }

        private IEnumerable<VGeometry> AddYAxisIndicator(GeometriesByRow geometries, List<T> pipeList)
        {
            var elevationInterval = this.DisplayParam.YDetailInterval == 0 ? DefaultElevationInterval : this.DisplayParam.YDetailInterval;
            var maxY = pipeList.Max(pipe => Math.Max(pipe.EndIL, pipe.StartIL));
            // Rounds the highest invert level up to a tick: 31200 with interval 5000 gives 35000.
            maxY = (int)Math.Ceiling(maxY / elevationInterval) * elevationInterval;

            var currentInterval = this.DatumLevelMM;
            // The first tick is the first multiple at or above the datum: 18400 gives 20000, so
            // ticks fall at 20000 to 35000, labelled 20 to 35.
            currentInterval = (int)Math.Ceiling(currentInterval / elevationInterval) * elevationInterval;

            // Tick length is 20% of the width of the sample text "30.0" on the table layer, and
            // labels are right-justified at the tick's left end.
            var sampleWidth = this.CreateText(0, 0, "30.0", this.TTableEnum).BoundingBox.Width;
            double yLabelingOffset = sampleWidth * 0.2;

            VLine vLine = CreateLine(new PointD(0, this.DatumLevelMM), new PointD(0, maxY), this.LTableEnum);
            yield return vLine;

            for (; currentInterval <= maxY; currentInterval += elevationInterval)
            {
                var vector = new PointD(-yLabelingOffset, currentInterval);
                VLine elevationLabeling = CreateLine(vector, new PointD(0, currentInterval), this.LTableEnum);
                yield return elevationLabeling;

                var text = this.CreateText(vector, (currentInterval / 1000).ToString("0"), this.TTableEnum);
                text.VerticalJustify = TextVerticalJustificationFlag.Centre;
                text.HorizontalJustify = TextHorizontalJustificationFlag.Right;
                yield return text;
            }
        }

        /// <summary>
        /// For each row, draws a horizontal line from −rowSize to the total branch length, with the
        /// caption at its left end.
        /// </summary>
        private IEnumerable<VGeometry> AddTableLabel(GeometriesByRow geometries, List<T> pipeList)
        {
            var labelList = this.GetLabelList();


            var rowSize = this.GetMinRowSize(labelList);

            for (var i = 0; i < labelList.Count; i++)
            {
                var y = geometries.GetY(i, this.DatumLevelMM, this.TableRowSpace);
                PointD p1 = new PointD(-rowSize, y),
                       p2 = new PointD(pipeList.Sum(sw => sw.Length), y);
                VLine vLine = CreateLine(p1, p2, this.LTableEnum);
                VText vText = CreateText(p1, labelList[i], this.TTableEnum);
                yield return vText;
                yield return vLine;
            }
        }

        #region IGraphSysView

        /// <summary>
        /// Wraps one segment so it follows the same path as LoadAll.
        /// </summary>
        public void Load(LongSegment<T> branchList)
        {
            this.LoadAll(branchList.Yield());
        }

        #endregion

        /// <summary>
        /// Removes any earlier highlight, then outlines each block entity inside a vdInsert whose
        /// "mark" XProperty equals mark, widening it by 1000 above and below.
        /// </summary>
        public void HighlightPipe(string mark)
        {
            if (_currentHightlightedPipe != null)
            {
                ClearHighlightPipe(_currentHightlightedPipe);
                _currentHightlightedPipe = null;
            }

            if (!pipes.ContainsKey(mark))
            {
                pipes[mark] = new List<int>();
            }

            var entities = VDraw.Document.Entities;
            for (var i = 0; i < entities.Count; i++)
            {
                if (entities[i] is vdInsert)
                {
                    vdInsert block = entities[i] as vdInsert;
                    vdEntities blockEntities = block.Block.Entities;
                    for (var j = 0; j < blockEntities.Count; j++)
                    {
                        vdXProperty mxp = blockEntities[j].XProperties.FindName("mark");
                        // Block-space Y is shifted into inserted position by the difference
                        // between the block top and the insert top.
                        var maxY = block.Block.BoundingBox().Top;
                        var maxY2 = block.BoundingBox.Top;

                        if (mxp != null && (string)mxp.PropValue == mark)
                        {
                            VPolyline polyline = null;
                            if (blockEntities[j] is vdPolyline)
                            {
                                vdPolyline p = (blockEntities[j] as vdPolyline);

                                // With block top 5000, insert top 105000 and a vertex at 3000, the
                                // new Y is 105000 − (2000 + 1000) = 102000, which is 1000 below
                                // the inserted vertex. This branch needs at least four vertices,
                                // or indexing throws.
                                var p1 = new PointD(p.VertexList[0].x, maxY2 - (maxY - p.VertexList[0].y + 1000));
                                var p2 = new PointD(p.VertexList[1].x, maxY2 - (maxY - p.VertexList[1].y + 1000));
                                var p3 = new PointD(p.VertexList[2].x, maxY2 - (maxY - p.VertexList[2].y - 1000));
                                var p4 = new PointD(p.VertexList[3].x, maxY2 - (maxY - p.VertexList[3].y - 1000));
                                polyline = VDraw.AddPolyline(p1, p2, p3, p4);
                            }
                            else if (blockEntities[j] is vdLine)
                            {
                                vdLine l = (blockEntities[j] as vdLine);

                                var p1 = new PointD(l.StartPoint.x, maxY2 - (maxY - l.StartPoint.y + 1000));
                                var p2 = new PointD(l.EndPoint.x, maxY2 - (maxY - l.EndPoint.y + 1000));
                                var p3 = new PointD(l.StartPoint.x, maxY2 - (maxY - l.StartPoint.y - 1000));
                                var p4 = new PointD(l.EndPoint.x, maxY2 - (maxY - l.EndPoint.y - 1000));
                                // p4 comes before p3 so that the outline goes around the line
                                // rather than crossing itself.
                                polyline = VDraw.AddPolyline(p1, p2, p4, p3);
                            }


                            // The mark is remembered only if an outline was added, so when nothing
                            // matches no highlight is recorded.
                            if (polyline != null)
                            {
                                polyline.Flag = PolylineFlagType.Closed;
                                pipes[mark].Add(polyline.ID);

                                _currentHightlightedPipe = mark;
                            }
                        }
                    }
                }
            }
            VDraw.ZoomExtent();
            VDraw.Refresh();
        }

        /// <summary>
        /// Reads IDs under _currentHightlightedPipe rather than the mark argument; both callers
        /// pass that field. IDs no longer found in the layout are skipped.
        /// </summary>
        private void ClearHighlightPipe(string mark)
        {
            foreach (var x in pipes[_currentHightlightedPipe])
            {
                var y = VDraw.ActiveLayout.Entities.FindFromId(x);
                if (y != null)
                {
                    VDraw.ActiveLayout.Entities.RemoveItem(y);
                }
            }
            pipes[_currentHightlightedPipe].Clear();
            VDraw.Refresh();
        }

        private void vDraw_MouseDown(object sender, MouseEventArgs e)
        {
            // Any left click drops the current highlight before the clash hit-test.
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                if (_currentHightlightedPipe != null)
                {
                    ClearHighlightPipe(_currentHightlightedPipe);
                    _currentHightlightedPipe = null;
                }
            }
            var MousePosition = new gPoint(VDraw.CursorPos.X, VDraw.CursorPos.Y);
            // The pick box extends 10 screen pixels each side of the cursor, converted to drawing
            // units with the render's pixel size.
            var PixelSize = new Geom.gPoint(10 * VDraw.ActiveLayout.ActiveRender.PixelSize, 10 * VDraw.ActiveLayout.ActiveRender.PixelSize);
            var ClickArea = new Geom.Box(MousePosition - PixelSize, MousePosition + PixelSize);

            // The first clash point inside the box wins, in dictionary enumeration order; its
            // OnClick runs if set, and the search stops either way.
            for (var i = 0; i < ClashLocation.Count; i++)
            {
                var pt = ClashLocation.ElementAt(i).Key;
                if (ClickArea.PointInBox(pt))
                {
                    ClashInfo clashInfo = ClashLocation.ElementAt(i).Value;
                    if (clashInfo.OnClick != null)
                    {
                        clashInfo.OnClick();
                    }
                    return;
                }
            }

        }

        /// <summary>
        /// Shows the hand cursor over a clash point that has an OnClick. A point without one
        /// returns early and leaves the cursor unchanged. Anywhere else, the default cursor is
        /// restored, with a refresh only when it actually changes.
        /// </summary>
        private void VDraw_MouseMove(object sender, MouseEventArgs e)
        {
            var MousePosition = new gPoint(VDraw.CursorPos.X, VDraw.CursorPos.Y);
            var PixelSize = new Geom.gPoint(10 * VDraw.ActiveLayout.ActiveRender.PixelSize, 10 * VDraw.ActiveLayout.ActiveRender.PixelSize);
            var ClickArea = new Geom.Box(MousePosition - PixelSize, MousePosition + PixelSize);

            for (var i = 0; i < ClashLocation.Count; i++)
            {
                var pt = ClashLocation.ElementAt(i).Key;
                if (ClickArea.PointInBox(pt))
                {
                    if (ClashLocation.ElementAt(i).Value.OnClick != null)
                    {
                        VDraw.MouseCursor = MouseCursorEnum.HAND;
                        VDraw.Refresh();
                    }
                    return;
                }
            }
            if (VDraw.MouseCursor != MouseCursorEnum.DEFAULT)
            {
                VDraw.MouseCursor = MouseCursorEnum.DEFAULT;
                VDraw.Refresh();
            }
        }

        /// <summary>
        /// Mark whose outlines are currently drawn, or null when none are.
        /// </summary>
        private string _currentHightlightedPipe;

        WarningSignDrawer errorSignDrawer;
        WarningSignDrawer warningSignDrawer;
        /// <summary>
        /// Runs after each redraw and draws an error or warning sign at every clash point; other
        /// ErrorType values draw nothing.
        /// </summary>
        protected override void VDraw_DrawAfter(object sender, DrawAfterEventArgs e)
        {
            foreach (var t in this.ClashLocation)
            {
                var pt = t.Key;

                switch (t.Value.Type)
                {
                    case ErrorType.Error:
                        this.errorSignDrawer.Draw(pt.x, pt.y);
                        break;
                    case ErrorType.Warning:
                        this.warningSignDrawer.Draw(pt.x, pt.y);
                        break;
                }
            }
        }

        public void AddClashLocation(string mark, string branch, ErrorType type, Action onClick = null)
        {
        }

        /// <summary>
        /// Called at the start of LoadAll, so clash points never carry over into a rebuilt drawing.
        /// </summary>
        public void ClearClashLocation()
        {
            ClashLocation.Clear();
        }
    }
}
