/*
 * Builds the label table under a cut section. Callers register x positions with Mark, add visible
 * rows with AddRow and give each label a value generator, and Finalize then turns each marked x
 * into a column of rotated text with one row per label type. Finalize also pushes a column right
 * when it would overlap the previous one, stacks the rows downward from y1, and grows rows whose
 * text is too tall. It draws a leader polyline from the lowest section height at each mark to its
 * column. All drawing goes through the injected CreateText and CreateLine delegates, so the scale,
 * decimal and master-string settings must be assigned before Finalize runs.
 */
using DALSARIO.VectorDrawUtilities.Entity;
using DALSARIO.Geometry;
using DALSARIO.Parameters.EW3D;
using System;
using System.Linq;
using System.Collections.Generic;

namespace DALSARIO.EW3D.EWReport.View.CutSectionView2
{
    public class LabelPoints
    {
        /// <summary>
        /// One row per label type; an Index of -1 marks a row that gets no text but can still feed
        /// the leader-line height.
        /// </summary>
        private readonly Dictionary<CutSectionLabel, TableRow> labelTable;
        /// <summary>
        /// Maps a label type to a function returning the values to print at a given x; Finalize
        /// calls it once per column.
        /// </summary>
        private readonly Dictionary<CutSectionLabel, Func<double, IEnumerable<double>>> labelValueGenerator;
        /// <summary>
        /// Marked x positions; being a set, an exact repeat adds no second column.
        /// </summary>
        private HashSet<double> xs;

        /// <summary>
        /// Only the drawing delegates are set here; the numeric settings keep their defaults (zero
        /// or false) until assigned.
        /// </summary>
        public LabelPoints(Func<PointD, string, TextLayerEnum, double, VText> textDrawer, Func<IEnumerable<PointD>, LineLayerEnum, VPolyline> lineDrawer)
        {
            xs = new HashSet<double>();
            this.labelTable = new Dictionary<CutSectionLabel, TableRow>();
            this.labelValueGenerator = new Dictionary<CutSectionLabel, Func<double, IEnumerable<double>>>();
            CreateText = textDrawer;
            CreateLine = lineDrawer;
        }

        public Func<IEnumerable<PointD>, LineLayerEnum, VPolyline> CreateLine { get; set; }

        public Func<PointD, string, TextLayerEnum, double, VText> CreateText { get; set; }

        public int DecimalPlace { get; set; }

        public double HorizontalScale { get; set; }

        public bool IsMasterString { get; set; }

        public double MasterLeftOffset { get; set; }

        public double VerticalScale { get; set; }

        public void AddRow(CutSectionLabel type)
        {
            if (!labelTable.ContainsKey(type))
            {
                labelTable.Add(type, new TableRow());
            }

            // Index is the row count right after the add, so the first row gets 1 and the second
            // 2; calling again for an existing type gives it the current count.
            labelTable[type].Index = labelTable.Count();
        }

        public double GetRowHeight(CutSectionLabel type)
        {
            // Height is only set by Finalize, and the lookup throws for a type never added, so
            // read it after Finalize.
            return labelTable[type].Height;
        }

        public IEnumerable<double> GetMarks()
        {
            return xs.OrderBy(d => d);
        }

        public void Finalize(List<VGeometry> entities, double y1, double y2, double tableRowHeight)
        {
            // Master and Logitudinal are added as hidden rows when absent, so their generators can
            // still set the lowest height of each column.
            if (!labelTable.ContainsKey(CutSectionLabel.Master))
            {
                labelTable.Add(CutSectionLabel.Master, new TableRow() { Index = -1 });
            }

            if (!labelTable.ContainsKey(CutSectionLabel.Logitudinal))
            {
                labelTable.Add(CutSectionLabel.Logitudinal, new TableRow() { Index = -1 });
            }

            // A list rather than the set: with IsMasterString the master left offset becomes an
            // extra column, sorted in among the marks.
            var mxs = xs.ToList();
            if (IsMasterString)
            {
                mxs.Add(MasterLeftOffset);
            }

            mxs.Sort();
            // Right edge of the previous column; negative infinity keeps the first column from
            // being shifted.
            var lastX = double.NegativeInfinity;
            var textObjMapper = new Dictionary<CutSectionLabel, List<VText>>();
            foreach (var label in labelTable.Keys)
            {
                textObjMapper.Add(label, new List<VText>());
            }

            List<Tuple<double, double>> vlinePoints = new List<Tuple<double, double>>();
            for (int i = 0; i < mxs.Count; i++)
            {
                // Lowest value from the Master, Logitudinal, BottomDebris or TopDebris generators
                // at this x; it stays double.MaxValue when none yields, and then no leader line is
                // drawn.
                var minZ = double.MaxValue;
                var x = mxs[i];
                var w = 0.0;
                var textList = new List<VText>();
                for (int j = 0; j < labelTable.Values.Count; j++)
                {
                    TableRow tableRow = labelTable.Values.ElementAt(j);
                    var baseXOffset = 0.0;
                    CutSectionLabel type = labelTable.Keys.ElementAt(j);
                    bool needCalculateZ = type == CutSectionLabel.Master || type == CutSectionLabel.Logitudinal || type == CutSectionLabel.BottomDebris || type == CutSectionLabel.TopDebris;
                    if (tableRow.Index != -1 || needCalculateZ)
                    {
                        if (labelValueGenerator.ContainsKey(type))
                        {
                            // A difference with NaN never falls below Epsilon, so the first value
                            // of a row is printed; later values equal to the previous printed one
                            // are skipped.
                            var lastVal = double.NaN;
                            foreach (var val in labelValueGenerator[type](x))
                            {
                                if (val < minZ && needCalculateZ)
                                {
                                    minZ = val;
                                }

                                if (tableRow.Index != -1)
                                {
                                    var textLocation = new PointD(x + baseXOffset, y1);
                                    // Values are divided by 1000 and rounded, e.g. 12346 with
                                    // DecimalPlace 2 prints 12.35; Offset labels on a master
                                    // string are made relative to MasterLeftOffset.
                                    var masterLabel = System.Math.Round(val / 1000.0, DecimalPlace);
                                    if (type == CutSectionLabel.Offset && IsMasterString)
                                    {
                                        masterLabel -= MasterLeftOffset / 1000.0;
                                    }

                                    if (System.Math.Abs(masterLabel - lastVal) < DALSARIO.Geometry.Epsilon.Value)
                                    {
                                        continue;
                                    }

                                    // The text is rotated by PI/2 and anchored at y1 until the row
                                    // layout below moves it down.
                                    var text = CreateText(
                                        textLocation,
                                        masterLabel.ToString("N" + DecimalPlace.ToString()),
                                        TextLayerEnum.Text,
                                        System.Math.PI / 2);
                                    lastVal = masterLabel;

                                    // Only the first text of each row sets the column width,
                                    // scaled by VerticalScale/HorizontalScale and padded by 30
                                    // percent; the widest row wins.
                                    if (baseXOffset == 0)
                                    {
                                        w = System.Math.Max(text.BoundingBox.Width * (VerticalScale / HorizontalScale) * 1.3, w);
                                    }

                                    // A further value in the same row is placed right of x by the
                                    // width of the text just drawn plus 100, not by a running
                                    // total.
                                    baseXOffset = text.BoundingBox.Width * (VerticalScale / HorizontalScale) + 100;
                                    textObjMapper[type].Add(text);
                                    textList.Add(text);
                                }
                            }
                        }
                    }
                }

                // w is this column's own width, added to the previous column's final x. Example:
                // lastX 1000, w 400 and x 1200 give nextX 1400, so every text of the column moves
                // 200 right and the column sits at 1400.
                var nextX = lastX + w;
                if (nextX > x)
                {
                    foreach (var text in textList)
                    {
                        text.Move(new PointD(nextX - x, 0));
                    }

                    x = nextX;
                }

                lastX = x;
                // Keeps the shifted x with the lowest height; the unshifted mark stays in mxs for
                // the lower end of the leader.
                vlinePoints.Add(Tuple.Create(x, minZ));
            }

            // yy is the running depth below y1 at which the current row's text is placed.
            var yy = 0.0;
            // Rows with Index -1 sort first and are given height tableRowHeight, but have no text,
            // do not move later rows down and are left out of h.
            foreach (var validLabel in textObjMapper.OrderBy(kv => labelTable[kv.Key].Index))
            {
                labelTable[validLabel.Key].Height = tableRowHeight;
                if (labelTable[validLabel.Key].Index == -1)
                {
                    continue;
                }

                // A visible row adds its height before its text moves, so the text sits at the
                // row's lower edge; a row with no text still takes tableRowHeight.
                yy += labelTable[validLabel.Key].Height;
                var textEntities = validLabel.Value;
                if (!textEntities.Any())
                {
                    continue;
                }

                // A row grows to 110 percent of its tallest text when that exceeds tableRowHeight,
                // and the extra pushes every later row down; e.g. text 12 high in a row of 10
                // gives 13.2.
                var maxHeightToRowHeight = textEntities.Max(e => e.BoundingBox.Height) * 1.1;
                if (maxHeightToRowHeight > labelTable[validLabel.Key].Height)
                {
                    var offset = maxHeightToRowHeight - labelTable[validLabel.Key].Height;
                    labelTable[validLabel.Key].Height = maxHeightToRowHeight;
                    yy += offset;
                }

                foreach (var text in textEntities)
                {
                    text.Move(new PointD(0, -yy));
                }

                entities.AddRange(textEntities);
            }

            // Lower edge of the table: y1 minus the heights of the visible rows.
            var h = y1 - labelTable.Values.Where(v => v.Index != -1).Sum(v => v.Height);
            for (int i = 0; i < mxs.Count; i++)
            {
                // Skips columns where no height generator yielded a value.
                if (System.Math.Abs(vlinePoints[i].Item2 - double.MaxValue) > double.Epsilon)
                {
                    // The leader runs from the section height at the original mark up to y2, bends
                    // to the column's shifted x at y1, and drops to the table's lower edge.
                    var vline = this.CreateLine(new PointD[]
                    {
                        new PointD(mxs[i], vlinePoints[i].Item2),
                        new PointD(mxs[i], y2),
                        new PointD(vlinePoints[i].Item1, y1),
                        new PointD(vlinePoints[i].Item1, h)
                    }, LineLayerEnum.TextBorderLine);
                    entities.Add(vline);
                }
            }
        }

        public void Mark(double x)
        {
            xs.Add(x);
        }

        public void RegisterValueGenerator(CutSectionLabel label, Func<double, IEnumerable<double>> valueGenerator)
        {
            // A second registration for a label replaces the first.
            labelValueGenerator[label] = valueGenerator;
        }
    }
}
