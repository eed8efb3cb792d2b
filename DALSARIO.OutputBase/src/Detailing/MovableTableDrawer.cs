/*
 * Draws a key/value table next to an item in a VectorDraw document and hands it to
 * MovableTableManager so it can be dragged. The constructor creates three layers by name, and
 * drawNodeTable looks them up again. drawNodeTable fills three named blocks (connector line, grid
 * lines, texts) with entities in absolute coordinates. It then places one insert per block at the
 * origin and registers the table's bottom-left corner, size and inserts with the manager.
 * MovableTable is the record the manager keeps per table and hit-tests against, and subclasses
 * supply row labels through PropertyLabel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.Parameters;
using DALSARIO.VectorDrawUtilities;
using VectorDraw.Geometry;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;

namespace DALSARIO.OutputBase.Detailing
{
    public abstract class MovableTableDrawer<T> {
        private vdDocument document;
        private DetailLineLayer linelayer, lineConnectlayer;
        private DetailTextLayer txtlayer;

        /// <summary>
        /// Turns a row's Key into the printed label; it is called both when measuring the key
        /// column and when drawing each key, so both must agree.
        /// </summary>
        protected abstract string PropertyLabel(string propertyID);
        
        /// <summary>
        /// Adds a document layer for each of the three layer descriptions, copying name, pen colour
        /// and visibility; drawNodeTable later finds these layers by name in the same document.
        /// </summary>
        public MovableTableDrawer(vdDocument doc, DetailLineLayer linelayer, DetailLineLayer lineConnectlayer, DetailTextLayer txtlayer) {
            document = doc;
            this.linelayer = linelayer;
            this.lineConnectlayer = lineConnectlayer;
            this.txtlayer = txtlayer;

            {
                var layer = doc.Layers.Add(linelayer.Name);
                layer.PenColor = new vdColor(linelayer.PenSystemColor);
                layer.On = linelayer.IsVisible;
            }
            {
                var layer = doc.Layers.Add(lineConnectlayer.Name);
                layer.PenColor = new vdColor(lineConnectlayer.PenSystemColor);
                layer.On = lineConnectlayer.IsVisible;
            }
            {
                var layer = doc.Layers.Add(txtlayer.Name);
                layer.PenColor = new vdColor(txtlayer.PenSystemColor);
                layer.On = txtlayer.IsVisible;
            }
        }

        /// <summary>
        /// Lays the table out with its top-left corner at the item position plus (offsetX,
        /// offsetY), growing down and to the right, with every entity at height zValue. Block names
        /// combine blockPrefix and the item ID, so drawing the same item again uses the same names;
        /// each block's entities are cleared first, so earlier content is not kept if Add hands
        /// back an existing block.
        /// </summary>
        public void drawNodeTable(MovableTableManager<T> tableManager, TableDefinition<T> table, double offsetX, double offsetY, double zValue, string blockPrefix) {
            var item = table.Item;
            var properties = table.Rows;

            vdLayer linelayerCS = document.Layers.FindName(linelayer.Name);
            vdLayer rootlineCS = document.Layers.FindName(lineConnectlayer.Name);
            vdLayer textlayerCS = document.Layers.FindName(txtlayer.Name);
            var blk = document.Blocks.Add(blockPrefix + "_LineBlk_" + item.ID);
            var rootlinePrefix = blockPrefix + "_ConnectBlk_" + item.ID;
            var rootBlk = document.Blocks.Add(rootlinePrefix);
            var txtBlk = document.Blocks.Add(blockPrefix + "_TextBlk_" + item.ID);
            blk.Entities.RemoveAll();
            rootBlk.Entities.RemoveAll();
            txtBlk.Entities.RemoveAll();

            // The 2D item position is lifted to zValue; the connector line below runs from the
            // table's top-left corner back to this point.
            Point3D pos = new Point3D(item.Position, zValue);

            double y = pos.Y + offsetY;
            double x = pos.X + offsetX;

            // connection
            addLine(document, new Point3D(x, y, pos.Z), pos, lineConnectlayer, rootBlk);

            // table header
            {
                var style = table.HeaderStyle;
                // The header hangs a quarter text height in from the left and 0.15 text heights
                // below the top; its box height plus 0.3 text heights gives the header band depth.
                var txt = addText(document, style, table.HeaderText, new Point3D(x + style.TextHeight * 0.25, y - style.TextHeight * 0.15, pos.Z), txtlayer, txtBlk);
                var area = txt.BoundingBox.Height + 0.3 * style.TextHeight;

                // calculate maximum key/value width
                double mkstyle = maxKeyWidth(table).Key + 0.5 * maxKeyWidth(table).Value;
                double mvstyle = maxValueWidth(table).Key + 0.5 * maxValueWidth(table).Value;
                double tableWidth = Math.Max(txt.BoundingBox.Width * 1.3, mkstyle + mvstyle);

                // top
                addLine(document, new Point3D(x, y - area, pos.Z), new Point3D(x + tableWidth, y - area, pos.Z), linelayer, blk);

                // offset is the running top of the next row and moves down as each row is laid
                // out.
                double offset = y - area;

                // body
                for(int i = 0; i < properties.Count; i++) {
                    double txtheight = Math.Max(properties[i].KeyStyle.TextHeight, properties[i].ValueStyle.TextHeight);
                    string keyString = PropertyLabel(properties[i].Key);

                    var keytxt = addText(document, properties[i].KeyStyle, keyString, new Point3D(x + txtheight * 0.25, offset - 0.15 * txtheight, pos.Z), txtlayer, txtBlk);
                    double valtxtbottom = 0;

                    // Values are split on Environment.NewLine with empty lines dropped, so blank
                    // lines leave no gap; a value with no lines leaves valtxtbottom at 0, and the
                    // key alone sizes the row.
                    var splited = properties[i].Value.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
                    double firstBaseline = offset - 0.15 * txtheight;
                    for(int j = 0; j < splited.Length; j++) {
                        // Each value line is placed 1.4 text heights below the previous one,
                        // starting at the same top as the key.
                        var valuetxt = addText(document, properties[i].ValueStyle, splited[j], new Point3D(x + mkstyle + txtheight  * 0.25, offset - (0.15 + 1.4 * j) * txtheight, pos.Z), txtlayer, txtBlk);
                        // Keeps only the depth of the last line, measured from the first line's
                        // top, so the row grows to fit every line.
                        valtxtbottom= firstBaseline - valuetxt.BoundingBox.Bottom;
                    }

                    // Row depth is the deeper of key and value plus 0.3 text heights. Example at
                    // height 1 with two value lines, each one unit tall: the second line's top is
                    // at offset−1.55 and its bottom at offset−2.55, so valtxtbottom is 2.4 and the
                    // row takes 2.7.
                    area = Math.Max(keytxt.BoundingBox.Height, valtxtbottom) + 0.3 * txtheight;
                    offset = offset - area;

                    // The column divider spans only this row at the key column width; the next
                    // line closes the row across the full table width.
                    addLine(document, new Point3D(x + mkstyle, offset, pos.Z), new Point3D(x + mkstyle, offset + area, pos.Z), linelayer, blk);
                    addLine(document, new Point3D(x, offset, pos.Z), new Point3D(x + tableWidth, offset, pos.Z), linelayer, blk);
                }

                double tableHeight = y - offset;

                // border
                var ltop = new Point3D(x, y, pos.Z);
                var rtop = new Point3D(x + tableWidth, y, pos.Z);
                var lbottom = new Point3D(x, y - tableHeight, pos.Z);
                var rbottom = new Point3D(x + tableWidth, y - tableHeight, pos.Z);

                addLine(document, ltop, rtop, linelayer, blk);
                addLine(document, rtop, rbottom, linelayer, blk);
                addLine(document, rbottom, lbottom, linelayer, blk);
                addLine(document, lbottom, ltop, linelayer, blk);

                // add to layout
                var insert1 = createInsert(rootlineCS, document, rootBlk);
                var insert2 = createInsert(linelayerCS, document, blk);
                var insert3 = createInsert(textlayerCS, document, txtBlk);

                document.ActiveLayOut.Entities.AddItem(insert1);
                document.ActiveLayOut.Entities.AddItem(insert2);
                document.ActiveLayOut.Entities.AddItem(insert3);

                // The manager stores the bottom-left corner rather than the top-left drawing
                // origin and turns it back into a top-left offset when redrawing. These three
                // inserts are what it removes from the layout before that redraw.
                tableManager.registerTable(new Point3D(x, y - tableHeight, pos.Z), tableWidth, tableHeight, new List<vdInsert>() { insert1, insert2, insert3 }, table, pos);
            }
        }
        /// <summary>
        /// Measures each key label with a vdText that is set up from the document but added to no
        /// collection; Update computes its bounding box. Returns the widest width and the height of
        /// the last row measured, or (0, 0) when there are no rows.
        /// </summary>
        KeyValuePair<double, double> maxKeyWidth(TableDefinition<T> table) {
            double max = 0;
            double h = 0;
            foreach(var row in table.Rows) {
                var txt = new vdText();
                txt.SetUnRegisterDocument(document);
                txt.setDocumentDefaults();
                txt.TextString = PropertyLabel(row.Key);
                txt.PenColor = new vdColor(row.KeyStyle.Colour);
                txt.Height = row.KeyStyle.TextHeight;
                txt.Update();

                max = Math.Max(max, txt.BoundingBox.Width);
                h = txt.Height;
            }
            return new KeyValuePair<double, double>(max, h);
        }

        /// <summary>
        /// Same measurement as maxKeyWidth, but over the raw Value strings before any split on line
        /// breaks.
        /// </summary>
        KeyValuePair<double, double> maxValueWidth(TableDefinition<T> table) {
            double max = 0;
            double h = 0;
            foreach(var row in table.Rows) {
                var txt = new vdText();
                txt.SetUnRegisterDocument(document);
                txt.setDocumentDefaults();
                txt.TextString = row.Value;
                txt.PenColor = new vdColor(row.ValueStyle.Colour);
                txt.Height = row.ValueStyle.TextHeight;
                txt.Update();

                max = Math.Max(max, txt.BoundingBox.Width);
                h = txt.Height;
            }
            return new KeyValuePair<double, double>(max, h);
        }

        /// <summary>
        /// The layer is found again by name in the given document, and the block name doubles as
        /// the insert label.
        /// </summary>
        vdInsert createInsert(vdLayer layer, vdDocument document, vdBlock block) {
            var insert = new vdInsert();
            insert.SetUnRegisterDocument(document);
            insert.setDocumentDefaults();
            insert.Block = block;
            insert.Label = block.Name;
            insert.InsertionPoint = new gPoint();
            insert.Layer = document.Layers.FindName(layer.Name);
            return insert;
        }

        /// <summary>
        /// Builds a line from 2D points, so it lies at Z = 0; with no block it goes straight into
        /// the active layout. The line takes only the layer's pen colour, not the layer itself.
        /// </summary>
        vdLine addLine(vdDocument doc, PointD pt1, PointD pt2, DetailLineLayer layer, vdBlock blk) {
            var line = new vdLine();
            line.SetUnRegisterDocument(doc);
            line.setDocumentDefaults();
            line.StartPoint = new gPoint(pt1.X, pt1.Y);
            line.EndPoint = new gPoint(pt2.X, pt2.Y);
            line.PenColor = new vdColor(layer.PenSystemColor);
            if(blk != null) {
                blk.Entities.AddItem(line);
            } else {
                doc.ActiveLayOut.Entities.AddItem(line);
            }
            return line;
        }
        vdLine addLine(vdDocument doc, Point3D pt1, Point3D pt2, DetailLineLayer layer, vdBlock blk) {
            var line = new vdLine();
            line.SetUnRegisterDocument(doc);
            line.setDocumentDefaults();
            line.StartPoint = new gPoint(pt1.X, pt1.Y, pt1.Z);
            line.EndPoint = new gPoint(pt2.X, pt2.Y, pt2.Z);
            line.PenColor = new vdColor(layer.PenSystemColor);
            if(blk != null) {
                blk.Entities.AddItem(line);
            } else {
                doc.ActiveLayOut.Entities.AddItem(line);
            }
            return line;
        }
        /// <summary>
        /// Places text with its top-left corner at pt in 2D, on the named layer when one is given;
        /// a null block adds it to the active layout instead.
        /// </summary>
        vdText addText(vdDocument doc, ColorTextLayer style, string str, PointD pt, DetailTextLayer layer, vdBlock blk) {
            var txt = new vdText();
            txt.SetUnRegisterDocument(doc);
            txt.setDocumentDefaults();
            txt.TextString = str;
            txt.PenColor = new vdColor(style.Colour);
            if(layer != null) {
                txt.Layer = doc.Layers.FindName(layer.Name);
            }
            txt.InsertionPoint = new gPoint(pt.X, pt.Y);
            // Left and top justification make the insertion point the top-left corner of the text,
            // so it hangs below it, which the layout offsets above rely on.
            txt.HorJustify = VdConstHorJust.VdTextHorLeft;
            txt.VerJustify = VdConstVerJust.VdTextVerTop;
            txt.Height = style.TextHeight;

            if(blk != null) {
                blk.Entities.AddItem(txt);
            } else {
                doc.ActiveLayOut.Entities.AddItem(txt);
            }

            return txt;
        }
        /// <summary>
        /// Same as the PointD variant but keeps the point's Z, which is how every text in
        /// drawNodeTable gets zValue.
        /// </summary>
        vdText addText(vdDocument doc, ColorTextLayer style, string str, Point3D pt, DetailTextLayer layer, vdBlock blk) {
            var txt = new vdText();
            txt.SetUnRegisterDocument(doc);
            txt.setDocumentDefaults();
            txt.TextString = str;
            txt.PenColor = new vdColor(style.Colour);
            if(layer != null) {
                txt.Layer = doc.Layers.FindName(layer.Name);
            }
            txt.InsertionPoint = new gPoint(pt.X, pt.Y, pt.Z);
            txt.HorJustify = VdConstHorJust.VdTextHorLeft;
            txt.VerJustify = VdConstVerJust.VdTextVerTop;
            txt.Height = style.TextHeight;

            if(blk != null) {
                blk.Entities.AddItem(txt);
            } else {
                doc.ActiveLayOut.Entities.AddItem(txt);
            }

            return txt;
        }
    }
    /// <summary>
    /// Location is the table's bottom-left corner, ItemLocation the anchor item's position, and
    /// Inserts the entities removed when the table is redrawn somewhere else.
    /// </summary>
    internal class MovableTable<T> {
        public Point3D Location { get; set; }
        public Point3D ItemLocation { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }

        public List<vdInsert> Inserts { get; set; }
        public TableDefinition<T> Info { get; set; }

        /// <summary>
        /// Inclusive rectangle test in XY only. Example: Location (2, 3), Width 4 and Height 5
        /// accept x from 2 to 6 and y from 3 to 8, with the edges included.
        /// </summary>
        public bool HitTest(PointD pt) {
            if(pt.X >= Location.X) {
                if(pt.X <= Location.X + Width) {
                    if(pt.Y >= Location.Y) {
                        if(pt.Y <= Location.Y + Height) {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
    }
}
