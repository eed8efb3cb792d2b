/*
 * Lays out VectorDraw figures as a grid table. Columns are declared with a header and an exact
 * figure type, and a row is accepted only when every cell matches. Draw builds header texts, grows
 * each column to its widest cell or header plus padding, picks one shared row height, places cells
 * band by band downward from the origin, then adds the grid lines. Insert moves the result to the
 * insertion point and adds it to the document. Column widths live on the Column objects, so they
 * carry over between calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using VectorDraw.Geometry;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;

namespace DALSARIO.VectorDrawUtilities.Entity
{
    public class Table
    {
        private readonly List<Column> columns = new List<Column>();
        private readonly List<Row> rows = new List<Row>();
        public Spacing CellPadding { get; } = new Spacing();
        public Border TableBorder { get; } = new Border();
        public Border CellBorder { get; } = new Border();
        /// <summary>
        /// Columns keep the order they are added in, and AddRow matches its arguments against them
        /// by position.
        /// </summary>
        public void AddColumn(string header, Type type)
        {
            columns.Add(new Column
            {
                Header = header,
                ColumnType = type
            });
        }
        /// <summary>
        /// Figure i must have exactly the type of column i, and a subtype does not match. The row
        /// is stored only if every column got a figure: with three columns, passing two figures or
        /// one mismatched figure returns false and stores nothing.
        /// </summary>
        public bool AddRow(params vdFigure[] rowData)
        {
            var dataList = rowData.ToList();
            var rData = new List<Tuple<Column, vdFigure>>();
            for (int i = 0; i < dataList.Count; i++)
            {
                if (columns[i].ColumnType == dataList[i].GetType())
                {
                    rData.Add(new Tuple<Column, vdFigure>(columns[i], dataList[i]));
                }
            }
            var valid = rData.Count == columns.Count;
            if (valid)
            {
                rows.Add(new Row(rData));
            }
            return valid;
        }
        /// <summary>
        /// Draw lays the table out with its top-left corner at the origin, so one translation by
        /// the insertion point moves everything into place. Figures are added to the model entities
        /// only here.
        /// </summary>
        public List<vdFigure> Insert(gPoint insertionPoint, vdDocument document, vdLayer layer = null)
        {
            var figures = Draw(document, layer);
            var translate = new VectorDraw.Geometry.Matrix();
            translate.TranslateMatrix(insertionPoint);
            figures.ForEach(f =>
            {
                f.Transformby(translate);
                f.Update();
                document.Model.Entities.AddItem(f);
            });
            return figures;
        }

        private List<vdFigure> Draw(vdDocument document, vdLayer layer = null)
        {
            var figures = new List<vdFigure>();
            double rowHeight = 0;
            // Header texts use a fixed height of 10000 and are updated before their bounding boxes
            // are read below.
            var headers = columns.Select(t =>
            {
                var entity = EntityHelper.GetEntity<vdText>(document);
                entity.TextString = t.Header;
                entity.Height = 10000;
                entity.Update();
                if (layer != null)
                {
                    entity.Layer = layer;
                }
                return entity;
            }).ToArray();
            var headerHeight = headers.Max(b => b.BoundingBox.Height);

            for (int x = 0; x < rows.Count; x++)
            {
                for (int y = 0; y < columns.Count; y++)
                {
                    var col = columns[y];
                    var box = rows[x][columns[y]].BoundingBox;
                    // A width only grows. It starts from the column's stored value, which is zero
                    // for a new column but keeps the result of any earlier Draw.
                    col.Width = Math.Max(box.Width + CellPadding.Left + CellPadding.Right, Math.Max(col.Width, headers[y].BoundingBox.Width + CellPadding.Left + CellPadding.Right));
                    // The header band shares the row height, so a row is at least as high as the
                    // header text.
                    rowHeight = Math.Max(rowHeight, Math.Max(box.Height, headerHeight) + CellPadding.Top + CellPadding.Bottom);
                }
            }
            // Bands run downward from y = 0, so the height becomes negative. For example, a header
            // height of 10000, a tallest cell of 8000 and padding of 500 top and bottom give
            // 11000, which becomes -11000.
            rowHeight *= -1;
            double x0 = 0, y0 = 0, x1 = 0, y1 = rowHeight, paddingRight = CellPadding.Right, paddingLeft = CellPadding.Left, paddingBottom = CellPadding.Bottom, paddingTop = -CellPadding.Top;
            for (int x = 0; x < columns.Count; x++)
            {

                var header = headers[x];
                // Header baselines sit the top padding plus the header height below the table top,
                // inside the first band.
                header.InsertionPoint = new gPoint(x0 + x1 + paddingLeft, y0 + paddingTop - headerHeight);
                header.VerJustify = VdConstVerJust.VdTextVerBaseLine;
                figures.Add(header);

                // Data rows start in the second band. With rowHeight -11000, y1 becomes -22000,
                // the bottom of row 0, and the bottom padding raises the baseline from there.
                y1 += rowHeight;
                for (int y = 0; y < rows.Count; y++)
                {
                    var figure = rows[y][columns[x]];
                    var box = figure.BoundingBox;

                    // Text and multiline text are placed by insertion point with baseline
                    // justification. Any other figure is moved by the offset, so its existing
                    // coordinates add to the cell position.
                    if (figure is vdText t)
                    {
                        t.InsertionPoint = new gPoint(x0 + x1 + paddingLeft, y0 + y1 + paddingBottom);
                        t.VerJustify = VdConstVerJust.VdTextVerBaseLine;
                    }
                    else if (figure is vdMText mt)
                    {
                        mt.InsertionPoint = new gPoint(x0 + x1 + paddingLeft, y0 + y1 + paddingBottom);
                        mt.VerJustify = VdConstVerJust.VdTextVerBaseLine;
                    }
                    else
                    {
                        var translate = new VectorDraw.Geometry.Matrix();
                        translate.TranslateMatrix(x0 + x1 + paddingLeft, y0 + y1 + paddingBottom, 0);
                        figure.Transformby(translate);
                    }
                    figure.Update();
                    figures.Add(figure);

                    y1 += rowHeight;

                }
                // Resetting to the first band's bottom lets the next column's row loop start again
                // at the second band.
                y1 = rowHeight;
                x1 += columns[x].Width;
            }

            var dataWidth = columns.Sum(t => t.Width);
            // One extra row for the header band, which uses the shared row height.
            var dataHeight = Math.Abs(rowHeight) * (rows.Count + 1);

            // The grid lines carry the document's defaults but are not in the document until
            // Insert adds them.
            var line1 = new vdLine(new gPoint(0, 0), new gPoint(dataWidth, 0));
            line1.SetUnRegisterDocument(document);
            line1.setDocumentDefaults();
            if (layer != null)
            {
                line1.Layer = layer;
            }
            figures.Add(line1);

            var line2 = new vdLine(new gPoint(0, 0), new gPoint(0, -dataHeight));
            line2.SetUnRegisterDocument(document);
            line2.setDocumentDefaults();
            if (layer != null)
            {
                line2.Layer = layer;
            }
            figures.Add(line2);

            var currentY = 0.0;
            // The bound is inclusive, giving rows + 1 lines: one under the header band and one
            // under each data row, at rowHeight, 2 × rowHeight and so on.
            for (int y = 0; y <= rows.Count; y++)
            {
                var line = new vdLine(new gPoint(0, currentY + rowHeight), new gPoint(dataWidth, currentY + rowHeight));
                line.SetUnRegisterDocument(document);
                line.setDocumentDefaults();
                if (layer != null)
                {
                    line.Layer = layer;
                }
                figures.Add(line);
                currentY += rowHeight;
            }

            var currentX = 0.0;
            // One vertical line is drawn at each column's right edge, and line2 forms the left
            // edge.
            for (int x = 0; x < columns.Count; x++)
            {
                var col = columns[x];
                
                var line = new vdLine(new gPoint(currentX + col.Width, 0), new gPoint(currentX + col.Width, -dataHeight));
                line.SetUnRegisterDocument(document);
                line.setDocumentDefaults();
                if (layer != null)
                {
                    line.Layer = layer;
                }
                figures.Add(line);
                currentX += columns[x].Width;
            }



            return figures;
        }
        /// <summary>
        /// Width is written only by Draw and starts at zero.
        /// </summary>
        private class Column
        {
            public string Header { get; set; }
            public Type ColumnType { get; set; }
            public double Width { get; set; }
        }
        /// <summary>
        /// Maps each column to its cell figure and enumerates the columns. AddRow builds it with
        /// one entry per column, so the indexer finds every column of the table.
        /// </summary>
        private class Row : IEnumerable<Column>
        {
            private readonly Dictionary<Column, vdFigure> rowData;
            public Row(List<Tuple<Column, vdFigure>> rowData)
            {
                this.rowData = new Dictionary<Column, vdFigure>();
                rowData.ForEach(d =>
                {
                    this.rowData.Add(d.Item1, d.Item2);
                });
            }
            public vdFigure this[Column column] { get => rowData[column]; set => rowData[column] = value; }

            public IEnumerator<Column> GetEnumerator()
            {
                return rowData.Keys.GetEnumerator();
            }
            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }
    }
}
