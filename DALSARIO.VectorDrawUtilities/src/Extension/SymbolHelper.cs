/*
 * Adds small symbols built from lines, circles, a filled polyline and text: arrows, grass tufts,
 * dumbbells, cut lines and chainage marks. Arrows and grass tufts are built here from unregistered
 * entities, drawn in red, put on the given layer when it is not null, and added to the given block
 * when one is passed, otherwise to the active layout. The other symbols go through DrawHelper and
 * line geometry.
 */
using DALSARIO.Geometry;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Serialize;

namespace DALSARIO.VectorDrawUtilities.Extension
{
    public static class SymbolHelper
    {
        /// <summary>
        /// Draws the same arrow with angle 0 and scale 1.
        /// </summary>
        public static void AddArrow(vdDocument activeDoc, vdBlock blk, vdLayer tmpLayer, double x, double y)
        {
            AddArrow(activeDoc, blk, tmpLayer, x, y, 0, 1);
        }

        /// <summary>
        /// The tip sits at the local origin and the shaft runs to 310 along +x, so before rotation
        /// the arrow points toward -x; the head is 134.8 wide and the shaft 40 wide.
        /// </summary>
        public static void AddArrow(
            vdDocument activeDoc, vdBlock blk, vdLayer tmpLayer, double x, double y, 
            double angle, double scale)
        {
            var tmp = new vdPolyline();
            tmp.SetUnRegisterDocument(activeDoc);
            tmp.setDocumentDefaults();

            // Points
            tmp.VertexList.Add(0, 0, 0, 0);
            // Back to triangle:
            tmp.VertexList.Add(134.4, 67.4, 0, 0);
            // Rectangle:
            tmp.VertexList.Add(134.4, 20.0, 0, 0);
            tmp.VertexList.Add(310, 20.0, 0, 0);
            tmp.VertexList.Add(310, -20.0, 0, 0);
            tmp.VertexList.Add(134.4, -20.0, 0, 0);
            // Back to triangle:
            tmp.VertexList.Add(134.4, -67.4, 0, 0);

            // Scale and place the arrow:
            Matrix mat = new Matrix();
            mat.ScaleMatrix(scale, scale, 1);
            mat.RotateZMatrix(angle);
            mat.TranslateMatrix(x, y, 0);
            tmp.Transformby(mat);

            tmp.Flag = VectorDraw.Professional.Constants.VdConstPlineFlag.PlAREAFILL;
            // Red
            tmp.PenColor = new vdColor(vdColor.ColorType.vdDXFRed);
            if (tmpLayer != null)
            {
                tmp.Layer = tmpLayer;
            }

            if (blk != null)
            {
                blk.Entities.AddItem(tmp);
            }
            else
            {
                activeDoc.ActiveLayOut.Entities.AddItem(tmp);
            }
        }

        /// <summary>
        /// Draws one tuft of three lines from (x, y): a vertical one 53 units up, and two diagonals
        /// to (x - 51.5, y + 75.5) and (x + 51.5, y + 75.5). With toplevel true it adds tufts 138
        /// units to each side with toplevel false, so recursion stops after one level, giving three
        /// tufts and nine lines in all.
        /// </summary>
        public static void AddGrass(vdDocument activeDoc, vdBlock blk, vdLayer grassLayer, double x, double y, bool toplevel)
        {
            var tmp = new vdLine();
            tmp.SetUnRegisterDocument(activeDoc);
            tmp.setDocumentDefaults();

            // line 1.
            tmp.StartPoint = new gPoint(x, y);
            tmp.EndPoint = new gPoint(x, y+53);
            tmp.PenColor = new vdColor(vdColor.ColorType.vdDXFRed);
            if (grassLayer != null)
            {
                tmp.Layer = grassLayer;
            }

            if (blk != null)
            {
                blk.Entities.AddItem(tmp);
            }
            else
            {
                activeDoc.ActiveLayOut.Entities.AddItem(tmp);
            }

            // line 2.
            tmp = new vdLine();
            tmp.SetUnRegisterDocument(activeDoc);
            tmp.setDocumentDefaults();
            tmp.StartPoint = new gPoint(x, y); ;
            tmp.EndPoint = new gPoint(x - 51.5, y+75.5);
            tmp.PenColor = new vdColor(vdColor.ColorType.vdDXFRed);
            if (grassLayer != null)
            {
                tmp.Layer = grassLayer;
            }
            if (blk != null)
            {
                blk.Entities.AddItem(tmp);
            }
            else
            {
                activeDoc.ActiveLayOut.Entities.AddItem(tmp);
            }

            // line 3.
            tmp = new vdLine();
            tmp.SetUnRegisterDocument(activeDoc);
            tmp.setDocumentDefaults();

            tmp.StartPoint = new gPoint(x, y); ;
            tmp.EndPoint = new gPoint(x + 51.5, y + 75.5);
            // Red
            tmp.PenColor = new vdColor(vdColor.ColorType.vdDXFRed);
            if (grassLayer != null)
            {
                tmp.Layer = grassLayer;
            }
            if (blk != null)
            {
                blk.Entities.AddItem(tmp);
            }
            else
            {
                activeDoc.ActiveLayOut.Entities.AddItem(tmp);
            }

            if (toplevel)
            {
                AddGrass(activeDoc, blk, grassLayer, x-138, y, false);
                AddGrass(activeDoc, blk, grassLayer, x+138, y, false);
            }
        }
        
        /// <summary>
        /// Draws the segment and a circle past each end, centred a radius beyond the endpoint along
        /// the line, so each circle touches its end; for example, (0,0)-(100,0) with radius 10 puts
        /// the centres at (-10,0) and (110,0).
        /// </summary>
        public static void AddDumbBell(vdDocument activeDoc, vdBlock blk, double x1, double y1, double x2, double y2,
            double radius, vdLayer tmpLayer)
        {
            DrawHelper.AddLine(activeDoc, blk, x1, y1, x2, y2, tmpLayer);

            var line = new LineD(x1, y1, x2, y2);
            var pt = line.Interpolate_Abs(-radius);
            DrawHelper.AddCircle(activeDoc, blk, radius, pt.X, pt.Y, tmpLayer);

            pt = line.Interpolate_Abs(line.Length + radius);
            DrawHelper.AddCircle(activeDoc, blk, radius, pt.X, pt.Y, tmpLayer);
        }

        /// <summary>
        /// Offsets the drawn line by 50 to one side and 200 to the other (the sides swap when
        /// reverse is set), then joins the two offsets with cross strokes at 50 and 100 before the
        /// line's end. For example, a line of length 1000 gets strokes at distances 950 and 900,
        /// each 250 wide.
        /// </summary>
        public static void AddCutLine(
            vdDocument activeDoc, vdBlock blk, double x1, double y1, double x2, double y2,
            bool reverse, vdLayer lyr)
        {
            var line = DrawHelper.AddLine(activeDoc, blk, x1, y1, x2, y2, lyr);
            double dir = reverse ? -1 : 1;
            var left = line.getOffsetCurve(-50 *dir)[0];
            var right = line.getOffsetCurve(200*dir)[0];
            
            double dist = line.Length();

            var pt1 = right.getPointAtDist(dist - 50);
            var pt2 = left.getPointAtDist(dist - 50);

            var pt1a = right.getPointAtDist(dist - 100);
            var pt2a = left.getPointAtDist(dist - 100);

            DrawHelper.AddLine(activeDoc, blk, pt1.x, pt1.y, pt2.x, pt2.y, lyr);
            DrawHelper.AddLine(activeDoc, blk, pt1a.x, pt1a.y, pt2a.x, pt2a.y, lyr);
            
        }

        /// <summary>
        /// Draws the same mark with scale 1.
        /// </summary>
        public static void AddChainageSymbol(vdDocument activeDoc, PointD ptOnLine, PointD perpPtOnLine, 
            bool markOnly, string mark, vdLayer lyr, vdTextstyle tstyle)
        {
            AddChainageSymbol(activeDoc, ptOnLine, perpPtOnLine, markOnly, mark, 1, lyr, tstyle);
        }

        /// <summary>
        /// horizonLine is a +x reference from ptOnLine, so the text rotation is the angle from +x
        /// to the tick direction ptOnLine → perpPtOnLine. The tick spans one unit on each side of
        /// ptOnLine along that direction. The tick ends and the text position are multiplied by
        /// scale, which scales them about the origin, not about ptOnLine.
        /// </summary>
        public static void AddChainageSymbol(vdDocument activeDoc, 
            PointD ptOnLine, PointD perpPtOnLine, bool markOnly, string mark,
            double scale, vdLayer lyr, vdTextstyle tstyle)
        {
            var online = ptOnLine;
            var perp = perpPtOnLine;

            var horizonLine = new LineD(online.X, online.Y, online.X + 100, online.Y);
            var tickline = new LineD(online, perp);

            if (!markOnly)
            {
                DrawHelper.AddLine(activeDoc, null, tickline.Interpolate_Abs(-1) * scale, tickline.Interpolate_Abs(1) * scale, lyr);
            }

            // With a scale other than 1, the text height is the style height times scale;
            // otherwise the AddText overload without a height is used.
            if (scale != 1)
            {
                var txt = DrawHelper.AddText(activeDoc, null, perp.X * scale, perp.Y * scale, mark, lyr, tstyle, 
                    tstyle.Height * scale,
                    VectorDraw.Professional.Constants.VdConstHorJust.VdTextHorLeft, VectorDraw.Professional.Constants.VdConstVerJust.VdTextVerTop);
                txt.AlignToView = false;
                txt.Rotation = horizonLine.AngleR(tickline);
            }
            else
            {
                var txt = DrawHelper.AddText(activeDoc, null, perp.X * scale, perp.Y * scale, mark, lyr, tstyle,
                    VectorDraw.Professional.Constants.VdConstHorJust.VdTextHorLeft, VectorDraw.Professional.Constants.VdConstVerJust.VdTextVerTop);
                
                txt.AlignToView = false;
                txt.Rotation = horizonLine.AngleR(tickline);
            }
        }


    }
}
