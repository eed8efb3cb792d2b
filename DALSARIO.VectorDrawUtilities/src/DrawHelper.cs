/*
 * Static helpers that build VectorDraw entities and place them in a drawing: text, multiline text,
 * rectangles, lines, polylines, points, circles, dimensions and leaders. Each builder creates the
 * entity and binds it to the document with SetUnRegisterDocument. It then applies document
 * defaults, sets the geometry, and applies the layer or text style only when those arguments are
 * non-null. Finally it appends the entity to the given block's Entities or, when the block is
 * null, to the active layout's Entities. Overloads taking PointD or Point3D only unpack
 * coordinates and forward to the double-based versions. GetTextSize and CreatePolyline build
 * entities without adding them to any collection.
 */
using System.Collections.Generic;

using VectorDraw.Professional;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Professional.Constants;

using VectorDraw.Geometry;

using DALSARIO;
using DALSARIO.Geometry;

namespace DALSARIO.VectorDrawUtilities
{
    public static partial class DrawHelper
    {
		/// <summary>
		/// Measures text by building a throwaway vdText and reading its bounding box. Both outputs
		/// start at 0.0 and stay there when false is returned, which happens for a null style or a
		/// null or empty string; a null document is not checked.
		/// </summary>
		public static bool GetTextSize(vdDocument activeDoc, string TextString, vdTextstyle tstyle, double Height, out double duHeight, out double duWidth)
		{
			duWidth = 0.0;
			duHeight = 0.0;
			if (tstyle == null)
			{
				return false;
			}
			if (string.IsNullOrEmpty(TextString))
			{
				return false;
			}
			// Never added to a block or layout, so measuring leaves the drawing unchanged.
			vdText vdText = new vdText();
			vdText.SetUnRegisterDocument(activeDoc);
			vdText.setDocumentDefaults();
			vdText.Style = tstyle;
			vdText.TextString = TextString;
			vdText.Height = Height;
			// Update runs after every property is set and before BoundingBox is read, so the
			// measured box reflects this style, string and height.
			vdText.Update();
			duWidth = vdText.BoundingBox.Width;
			duHeight = vdText.BoundingBox.Height;
			return true;
		}

		/// <summary>
		/// Scales the text uniformly about its insertion point by its current WidthFactor, then
		/// sets WidthFactor to the reciprocal of the value it holds after the transform. The matrix
		/// translates the insertion point to the origin, scales x, y and z by the factor, and
		/// translates back. Example: insertion (10,5) with WidthFactor 2 keeps its insertion point
		/// at (10,5), is scaled by 2, and its WidthFactor is then set to 1 divided by the
		/// post-transform WidthFactor.
		/// </summary>
		public static void RotationSpecialHandle(vdText firstText)
		{
			gPoint insertionPoint = firstText.InsertionPoint;
			double widthFactor = firstText.WidthFactor;
			Matrix matrix = new Matrix();
			matrix.IdentityMatrix();
			matrix.TranslateMatrix(0.0 - insertionPoint.x, 0.0 - insertionPoint.y, 0.0);
			matrix.ScaleMatrix(widthFactor, widthFactor, widthFactor);
			matrix.TranslateMatrix(insertionPoint.x, insertionPoint.y, 0.0);
			firstText.Transformby(matrix);
			firstText.WidthFactor = 1.0 / firstText.WidthFactor;
		}

		/// <summary>
		/// Forwards with an explicit height of 0.0 to the overload that takes a height.
		/// </summary>
		public static vdText AddText(vdDocument activeDoc, vdBlock blk, double x, double y, string text, vdLayer tmpLayer, vdTextstyle txtStyle, VdConstHorJust horJust = VdConstHorJust.VdTextHorLeft, VdConstVerJust verJust = VdConstVerJust.VdTextVerTop)
		{
			return AddText(activeDoc, blk, x, y, text, tmpLayer, txtStyle, 0.0, horJust, verJust);
		}

		/// <summary>
		/// Unpacks the point and goes through the height-less overload, so height is also 0.0 here.
		/// </summary>
		public static vdText AddText(vdDocument activeDoc, vdBlock blk, PointD pt, string text, vdLayer tmpLayer, vdTextstyle txtStyle, VdConstHorJust horJust = VdConstHorJust.VdTextHorLeft, VdConstVerJust verJust = VdConstVerJust.VdTextVerTop)
		{
			return AddText(activeDoc, blk, pt.X, pt.Y, text, tmpLayer, txtStyle, horJust, verJust);
		}

		/// <summary>
		/// Core text builder. Height is assigned unconditionally, even when no style is given. The
		/// justification defaults are left horizontally and top vertically.
		/// </summary>
		public static vdText AddText(vdDocument activeDoc, vdBlock blk, double x, double y, string text, vdLayer tmpLayer, vdTextstyle txtStyle, double height, VdConstHorJust horJust = VdConstHorJust.VdTextHorLeft, VdConstVerJust verJust = VdConstVerJust.VdTextVerTop)
		{
			vdText vdText = new vdText();
			vdText.SetUnRegisterDocument(activeDoc);
			vdText.setDocumentDefaults();
			vdText.TextString = text;
			// A fixed red pen color, set whatever layer is passed in.
			vdText.PenColor = new vdColor(vdColor.ColorType.vdDXFRed);
			if (tmpLayer != null)
			{
				vdText.Layer = tmpLayer;
			}
			vdText.InsertionPoint = new gPoint(x, y);
			vdText.HorJustify = horJust;
			vdText.VerJustify = verJust;
			if (txtStyle != null)
			{
				vdText.Style = txtStyle;
			}
			vdText.Height = height;
			if (blk != null)
			{
				// With a block the text becomes part of that block's definition; otherwise it is
				// drawn directly in the active layout.
				blk.Entities.AddItem(vdText);
			}
			else
			{
				activeDoc.ActiveLayOut.Entities.AddItem(vdText);
			}
			return vdText;
		}

		public static vdText AddText(vdDocument activeDoc, vdBlock blk, PointD pt, string text, vdLayer tmpLayer, vdTextstyle txtStyle, double height, VdConstHorJust horJust = VdConstHorJust.VdTextHorLeft, VdConstVerJust verJust = VdConstVerJust.VdTextVerTop)
		{
			return AddText(activeDoc, blk, pt.X, pt.Y, text, tmpLayer, txtStyle, height, horJust, verJust);
		}

		/// <summary>
		/// Unlike AddText, no pen color or justification is set here. Height is changed only when a
		/// style is supplied; otherwise it keeps the document default.
		/// </summary>
		public static vdMText AddMText(vdDocument activeDoc, vdBlock blk, string txt, double x1, double y1, vdLayer lyr, vdTextstyle txtStyle)
		{
			vdMText vdMText = new vdMText();
			vdMText.SetUnRegisterDocument(activeDoc);
			vdMText.setDocumentDefaults();
			vdMText.InsertionPoint = new gPoint(x1, y1);
			vdMText.TextString = txt;
			if (lyr != null)
			{
				vdMText.Layer = lyr;
			}
			if (txtStyle != null)
			{
				vdMText.Style = txtStyle;
				// Height is reset to 0.0 only together with assigning a style.
				vdMText.Height = 0.0;
			}
			if (blk != null)
			{
				blk.Entities.AddItem(vdMText);
			}
			else
			{
				activeDoc.ActiveLayOut.Entities.AddItem(vdMText);
			}
			return vdMText;
		}

		/// <summary>
		/// The rectangle is anchored at (x,y) by its InsertionPoint and sized by width and height,
		/// with a red pen.
		/// </summary>
		public static vdRect AddRect(vdDocument activeDoc, vdBlock blk, double width, double height, double x, double y, vdLayer lyr)
		{
			vdRect vdRect = new vdRect();
			vdRect.SetUnRegisterDocument(activeDoc);
			vdRect.setDocumentDefaults();
			vdRect.Width = width;
			vdRect.Height = height;
			vdRect.InsertionPoint = new gPoint(x, y);
			if (lyr != null)
			{
				vdRect.Layer = lyr;
			}
			vdRect.PenColor = new vdColor(vdColor.ColorType.vdDXFRed);
			if (blk != null)
			{
				blk.Entities.AddItem(vdRect);
			}
			else
			{
				activeDoc.ActiveLayOut.Entities.AddItem(vdRect);
			}
			return vdRect;
		}

		public static vdRect AddRect(vdDocument activeDoc, vdBlock blk, double width, double height, PointD pt, vdLayer lyr)
		{
			return AddRect(activeDoc, blk, width, height, pt.X, pt.Y, lyr);
		}

		/// <summary>
		/// Same as the red version, except the existing PenColor object is switched to index mode
		/// and given colorIndex instead of being replaced by a new vdColor.
		/// </summary>
		public static vdRect AddRect(vdDocument activeDoc, vdBlock blk, double width, double height, double x, double y, vdLayer lyr, short colorIndex)
		{
			vdRect vdRect = new vdRect();
			vdRect.SetUnRegisterDocument(activeDoc);
			vdRect.setDocumentDefaults();
			vdRect.Width = width;
			vdRect.Height = height;
			vdRect.InsertionPoint = new gPoint(x, y);
			if (lyr != null)
			{
				vdRect.Layer = lyr;
			}
			vdRect.PenColor.ByColorIndex = true;
			vdRect.PenColor.ColorIndex = colorIndex;
			if (blk != null)
			{
				blk.Entities.AddItem(vdRect);
			}
			else
			{
				activeDoc.ActiveLayOut.Entities.AddItem(vdRect);
			}
			return vdRect;
		}

		public static vdRect AddRect(vdDocument activeDoc, vdBlock blk, double width, double height, PointD pt, vdLayer lyr, short colorIndex)
		{
			return AddRect(activeDoc, blk, width, height, pt.X, pt.Y, lyr, colorIndex);
		}

		/// <summary>
		/// Builds a single segment from (x1,y1) to (x2,y2) with a red pen. Both points get z = 0.
		/// </summary>
		public static vdLine AddLine(vdDocument activeDoc, vdBlock blk, double x1, double y1, double x2, double y2, vdLayer lyr)
		{
			vdLine vdLine = new vdLine();
			vdLine.SetUnRegisterDocument(activeDoc);
			vdLine.setDocumentDefaults();
			// The fully qualified gPoint is the same VectorDraw.Geometry type used unqualified
			// elsewhere in this class.
			vdLine.StartPoint = new VectorDraw.Geometry.gPoint(x1, y1);
			vdLine.EndPoint = new VectorDraw.Geometry.gPoint(x2, y2);
			vdLine.PenColor = new vdColor(vdColor.ColorType.vdDXFRed);
			if (lyr != null)
			{
				vdLine.Layer = lyr;
			}
			if (blk != null)
			{
				blk.Entities.AddItem(vdLine);
			}
			else
			{
				activeDoc.ActiveLayOut.Entities.AddItem(vdLine);
			}
			return vdLine;
		}

		public static vdLine AddLine(vdDocument activeDoc, vdBlock blk, PointD p1, PointD p2, vdLayer lyr)
		{
			return AddLine(activeDoc, blk, p1.X, p1.Y, p2.X, p2.Y, lyr);
		}

		/// <summary>
		/// Index-colored variant: it edits the line's own PenColor in place rather than assigning a
		/// new color object.
		/// </summary>
		public static vdLine AddLine(vdDocument activeDoc, vdBlock blk, double x1, double y1, double x2, double y2, vdLayer lyr, short colorIndex)
		{
			vdLine vdLine = new vdLine();
			vdLine.SetUnRegisterDocument(activeDoc);
			vdLine.setDocumentDefaults();
			vdLine.StartPoint = new VectorDraw.Geometry.gPoint(x1, y1);
			vdLine.EndPoint = new VectorDraw.Geometry.gPoint(x2, y2);
			vdLine.PenColor.ByColorIndex = true;
			vdLine.PenColor.ColorIndex = colorIndex;
			if (lyr != null)
			{
				vdLine.Layer = lyr;
			}
			if (blk != null)
			{
				blk.Entities.AddItem(vdLine);
			}
			else
			{
				activeDoc.ActiveLayOut.Entities.AddItem(vdLine);
			}
			return vdLine;
		}

		public static vdLine AddLine(vdDocument activeDoc, vdBlock blk, PointD p1, PointD p2, vdLayer lyr, short colorIndex)
		{
			return AddLine(activeDoc, blk, p1.X, p1.Y, p2.X, p2.Y, lyr, colorIndex);
		}

		/// <summary>
		/// Same as the PointD AddPolyline, but the polyline is returned without being added
		/// anywhere, so the caller must place it. Every vertex gets z = 0 and the points are
		/// enumerated once; an empty sequence yields a polyline with no vertices.
		/// </summary>
		public static vdPolyline CreatePolyline(vdDocument activeDoc, IEnumerable<PointD> lsPts, vdLayer lyr, VdConstSplineFlag spline = VdConstSplineFlag.SFlagNONE)
		{
			vdPolyline vdPolyline = new vdPolyline();
			vdPolyline.SetUnRegisterDocument(activeDoc);
			vdPolyline.setDocumentDefaults();
			foreach (PointD item in lsPts)
			{
				vdPolyline.AppendVertex(new Vertex(item.X, item.Y, 0.0));
			}
			if (lyr != null)
			{
				vdPolyline.Layer = lyr;
			}
			// The default argument leaves the flag at SFlagNONE.
			vdPolyline.SPlineFlag = spline;
			return vdPolyline;
		}

		/// <summary>
		/// Appends one Vertex per PointD in enumeration order, so the order of lsPts is the drawing
		/// order.
		/// </summary>
		public static vdPolyline AddPolyline(vdDocument activeDoc, vdBlock blk, IEnumerable<PointD> lsPts, vdLayer lyr, VdConstSplineFlag spline = VdConstSplineFlag.SFlagNONE)
		{
			vdPolyline vdPolyline = new vdPolyline();
			vdPolyline.SetUnRegisterDocument(activeDoc);
			vdPolyline.setDocumentDefaults();
			foreach (PointD item in lsPts)
			{
				vdPolyline.AppendVertex(new Vertex(item.X, item.Y, 0.0));
			}
			if (lyr != null)
			{
				vdPolyline.Layer = lyr;
			}
			vdPolyline.SPlineFlag = spline;
			if (blk != null)
			{
				blk.Entities.AddItem(vdPolyline);
			}
			else
			{
				activeDoc.ActiveLayOut.Entities.AddItem(vdPolyline);
			}
			return vdPolyline;
		}

		/// <summary>
		/// Same as the PointD version, but each vertex keeps the point's Z instead of 0.
		/// </summary>
		public static vdPolyline AddPolyline(vdDocument activeDoc, vdBlock blk, IEnumerable<Point3D> lsPts, vdLayer lyr, VdConstSplineFlag spline = VdConstSplineFlag.SFlagNONE)
		{
			vdPolyline vdPolyline = new vdPolyline();
			vdPolyline.SetUnRegisterDocument(activeDoc);
			vdPolyline.setDocumentDefaults();
			foreach (Point3D item in lsPts)
			{
				vdPolyline.AppendVertex(new Vertex(item.X, item.Y, item.Z));
			}
			if (lyr != null)
			{
				vdPolyline.Layer = lyr;
			}
			vdPolyline.SPlineFlag = spline;
			if (blk != null)
			{
				blk.Entities.AddItem(vdPolyline);
			}
			else
			{
				activeDoc.ActiveLayOut.Entities.AddItem(vdPolyline);
			}
			return vdPolyline;
		}

		public static vdPolyline AddPolyline(vdDocument activeDoc, vdBlock blk, Vertexes lsPts, vdLayer lyr, VdConstSplineFlag spline = VdConstSplineFlag.SFlagNONE)
		{
			vdPolyline vdPolyline = new vdPolyline();
			vdPolyline.SetUnRegisterDocument(activeDoc);
			vdPolyline.setDocumentDefaults();
			// The supplied Vertexes go into VertexList through AddRange; no new Vertex objects are
			// built here.
			vdPolyline.VertexList.AddRange(lsPts);
			if (lyr != null)
			{
				vdPolyline.Layer = lyr;
			}
			vdPolyline.SPlineFlag = spline;
			if (blk != null)
			{
				blk.Entities.AddItem(vdPolyline);
			}
			else
			{
				activeDoc.ActiveLayOut.Entities.AddItem(vdPolyline);
			}
			return vdPolyline;
		}

		/// <summary>
		/// Places a point marker at (x,y) with a red pen.
		/// </summary>
		public static vdPoint AddPoint(vdDocument document, vdBlock blk, double x, double y, vdLayer lyr)
		{
			vdPoint vdPoint = new vdPoint();
			vdPoint.SetUnRegisterDocument(document);
			vdPoint.setDocumentDefaults();
			vdPoint.InsertionPoint = new gPoint(x, y);
			vdPoint.PenColor = new vdColor(vdColor.ColorType.vdDXFRed);
			if (lyr != null)
			{
				vdPoint.Layer = lyr;
			}
			if (blk != null)
			{
				blk.Entities.AddItem(vdPoint);
			}
			else
			{
				document.ActiveLayOut.Entities.AddItem(vdPoint);
			}
			return vdPoint;
		}

		public static vdPoint AddPoint(vdDocument document, vdBlock blk, PointD pt, vdLayer lyr)
		{
			return AddPoint(document, blk, pt.X, pt.Y, lyr);
		}

		/// <summary>
		/// Only X and Y are used, so the point's Z is dropped and the marker lies at z = 0.
		/// </summary>
		public static vdPoint AddPoint(vdDocument document, vdBlock blk, Point3D pt, vdLayer lyr)
		{
			return AddPoint(document, blk, pt.X, pt.Y, lyr);
		}

		/// <summary>
		/// Circle centred at (x,y) with a red pen; radius is assigned as given.
		/// </summary>
		public static vdCircle AddCircle(vdDocument activeDoc, vdBlock blk, double radius, double x, double y, vdLayer lyr)
		{
			vdCircle vdCircle = new vdCircle();
			vdCircle.SetUnRegisterDocument(activeDoc);
			vdCircle.setDocumentDefaults();
			vdCircle.Radius = radius;
			vdCircle.Center = new gPoint(x, y);
			vdCircle.PenColor = new vdColor(vdColor.ColorType.vdDXFRed);
			if (lyr != null)
			{
				vdCircle.Layer = lyr;
			}
			if (blk != null)
			{
				blk.Entities.AddItem(vdCircle);
			}
			else
			{
				activeDoc.ActiveLayOut.Entities.AddItem(vdCircle);
			}
			return vdCircle;
		}

		/// <summary>
		/// The center is a new gPoint built from pt instead of pt itself.
		/// </summary>
		public static vdCircle AddCircle(vdDocument activeDoc, vdBlock blk, double radius, gPoint pt, vdLayer lyr)
		{
			vdCircle vdCircle = new vdCircle();
			vdCircle.SetUnRegisterDocument(activeDoc);
			vdCircle.setDocumentDefaults();
			vdCircle.Radius = radius;
			vdCircle.Center = new gPoint(pt);
			vdCircle.PenColor = new vdColor(vdColor.ColorType.vdDXFRed);
			if (lyr != null)
			{
				vdCircle.Layer = lyr;
			}
			if (blk != null)
			{
				blk.Entities.AddItem(vdCircle);
			}
			else
			{
				activeDoc.ActiveLayOut.Entities.AddItem(vdCircle);
			}
			return vdCircle;
		}

		public static vdCircle AddCircle(vdDocument activeDoc, vdBlock blk, double radius, PointD pt, vdLayer lyr)
		{
			return AddCircle(activeDoc, blk, radius, pt.X, pt.Y, lyr);
		}

		/// <summary>
		/// Rotated dimension measuring from DefPoint1 (x1,y1) to DefPoint2 (x2,y2), with decimal
		/// precision 0. Extension lines, dimension line and text are green while the pen is red.
		/// </summary>
		public static vdDimension AddDimension(vdDocument activeDoc, vdBlock blk, double x1, double y1, double x2, double y2, double xTextoffset, double yTextoffset, double arrowScale, vdLayer lyr)
		{
			vdDimension vdDimension = new vdDimension();
			vdDimension.SetUnRegisterDocument(activeDoc);
			vdDimension.setDocumentDefaults();
			vdDimension.DefPoint1 = new gPoint(x1, y1);
			vdDimension.DefPoint2 = new gPoint(x2, y2);
			// The xTextoffset/yTextoffset pair is used as a point directly. A single gPoint
			// expression feeds both LinePosition and TextPosition, so the text and dimension line
			// share the same location.
			vdDimension.TextPosition = vdDimension.LinePosition = new gPoint(xTextoffset, yTextoffset);
			vdDimension.DecimalPrecision = 0;
			vdDimension.ArrowSize = arrowScale;
			vdDimension.ExtLineColor = vdDimension.DimLineColor = new vdColor(vdColor.ColorType.vdDXFGreen);
			vdDimension.TextColor = new vdColor(vdColor.ColorType.vdDXFGreen);
			if (lyr != null)
			{
				vdDimension.Layer = lyr;
			}
			vdDimension.PenColor = new vdColor(vdColor.ColorType.vdDXFRed);
			vdDimension.dimType = VdConstDimType.dimRotated;
			if (blk != null)
			{
				blk.Entities.AddItem(vdDimension);
			}
			else
			{
				activeDoc.ActiveLayOut.Entities.AddItem(vdDimension);
			}
			return vdDimension;
		}

		/// <summary>
		/// Differs from the overload above only in using decimal precision 3 and setting TextHeight
		/// to textSize.
		/// </summary>
		public static vdDimension AddDimension(vdDocument activeDoc, vdBlock blk, double x1, double y1, double x2, double y2, double xTextoffset, double yTextoffset, double arrowScale, double textSize, vdLayer lyr)
		{
			vdDimension vdDimension = new vdDimension();
			vdDimension.SetUnRegisterDocument(activeDoc);
			vdDimension.setDocumentDefaults();
			vdDimension.DefPoint1 = new gPoint(x1, y1);
			vdDimension.DefPoint2 = new gPoint(x2, y2);
			vdDimension.TextPosition = vdDimension.LinePosition = new gPoint(xTextoffset, yTextoffset);
			vdDimension.DecimalPrecision = 3;
			vdDimension.ArrowSize = arrowScale;
			vdDimension.ExtLineColor = vdDimension.DimLineColor = new vdColor(vdColor.ColorType.vdDXFGreen);
			vdDimension.TextColor = new vdColor(vdColor.ColorType.vdDXFGreen);
			vdDimension.TextHeight = textSize;
			if (lyr != null)
			{
				vdDimension.Layer = lyr;
			}
			vdDimension.PenColor = new vdColor(vdColor.ColorType.vdDXFRed);
			vdDimension.dimType = VdConstDimType.dimRotated;
			if (blk != null)
			{
				blk.Entities.AddItem(vdDimension);
			}
			else
			{
				activeDoc.ActiveLayOut.Entities.AddItem(vdDimension);
			}
			return vdDimension;
		}

		/// <summary>
		/// Two-vertex leader from (x1,y1) to (x2,y2). It carries its own vdMText at the text point,
		/// vertically centred, with TextIsAbove set to above. Layer and style handling mirror
		/// AddMText, and the layer is applied to both the leader and its text.
		/// </summary>
		public static vdLeader AddLeader(vdDocument activeDoc, vdBlock blk, string txt, double x1, double y1, double x2, double y2, double xTextoffset, double yTextoffset, double arrowScale, vdLayer lyr, vdTextstyle txtStyle)
		{
			vdLeader vdLeader = new vdLeader();
			vdLeader.SetUnRegisterDocument(activeDoc);
			vdLeader.setDocumentDefaults();
			vdLeader.VertexList.Add(new gPoint(x1, y1));
			vdLeader.VertexList.Add(new gPoint(x2, y2));
			vdLeader.ArrowSize = arrowScale;
			vdLeader.TextIsAbove = VdConstDimTextVerJust.tVJust_Above;
			vdLeader.LeaderMText = new vdMText();
			vdLeader.LeaderMText.SetUnRegisterDocument(activeDoc);
			vdLeader.LeaderMText.setDocumentDefaults();
			vdLeader.LeaderMText.InsertionPoint = new gPoint(xTextoffset, yTextoffset);
			vdLeader.LeaderMText.TextString = txt;
			vdLeader.LeaderMText.VerJustify = VdConstVerJust.VdTextVerCen;
			if (lyr != null)
			{
				vdLeader.Layer = lyr;
				vdLeader.LeaderMText.Layer = lyr;
			}
			if (txtStyle != null)
			{
				vdLeader.LeaderMText.Style = txtStyle;
				vdLeader.LeaderMText.Height = 0.0;
			}
			if (blk != null)
			{
				blk.Entities.AddItem(vdLeader);
				// The leader's LeaderMText is also added as a separate entity in the same
				// collection, right after the leader.
				blk.Entities.AddItem(vdLeader.LeaderMText);
			}
			else
			{
				activeDoc.ActiveLayOut.Entities.AddItem(vdLeader);
				activeDoc.ActiveLayOut.Entities.AddItem(vdLeader.LeaderMText);
			}
			return vdLeader;
		}

		/// <summary>
		/// Assembles a leader from plain entities instead of a vdLeader: a line, an insert of the
		/// document's first block acting as the arrowhead at (x1,y1), and a multiline text at the
		/// text point. It expects the document to hold at least one block. Nothing is returned, so
		/// callers cannot reach the created entities through this call.
		/// </summary>
		public static void AddCustomLeader(vdDocument activeDoc, vdBlock blk, string txt, double x1, double y1, double x2, double y2, double xTextoffset, double yTextoffset, double arrowScale, vdLayer lyr, vdTextstyle txtStyle)
		{
			vdLine vdLine = new vdLine();
			vdLine.SetUnRegisterDocument(activeDoc);
			vdLine.setDocumentDefaults();
			vdLine.StartPoint = new gPoint(x1, y1);
			vdLine.EndPoint = new gPoint(x2, y2);
			vdInsert vdInsert = new vdInsert();
			vdInsert.SetUnRegisterDocument(activeDoc);
			vdInsert.setDocumentDefaults();
			vdInsert.InsertionPoint = new gPoint(x1, y1);
			vdInsert.Block = activeDoc.Blocks[0];
			// The arrow block is scaled by arrowScale in X and Y only; Z scale is left at its
			// default.
			vdInsert.Xscale = vdInsert.Yscale = arrowScale;
			// Rotation comes from Globals.GetAngle, given the line's end point first and its start
			// point second.
			vdInsert.Rotation = Globals.GetAngle(vdLine.EndPoint, vdLine.StartPoint);
			vdMText vdMText = new vdMText();
			vdMText.SetUnRegisterDocument(activeDoc);
			vdMText.setDocumentDefaults();
			vdMText.InsertionPoint = new gPoint(xTextoffset, yTextoffset);
			vdMText.TextString = txt;
			vdMText.VerJustify = VdConstVerJust.VdTextVerCen;
			if (lyr != null)
			{
				vdLine.Layer = lyr;
				vdInsert.Layer = lyr;
				vdMText.Layer = lyr;
			}
			if (txtStyle != null)
			{
				vdMText.Style = txtStyle;
				vdMText.Height = 0.0;
			}
			// All three entities go into the same collection in the order line, insert, text.
			if (blk != null)
			{
				blk.Entities.AddItem(vdLine);
				blk.Entities.AddItem(vdInsert);
				blk.Entities.AddItem(vdMText);
			}
			else
			{
				activeDoc.ActiveLayOut.Entities.AddItem(vdLine);
				activeDoc.ActiveLayOut.Entities.AddItem(vdInsert);
				activeDoc.ActiveLayOut.Entities.AddItem(vdMText);
			}
		}

		/// <summary>
		/// Extension method returning the block that Blocks.Add gives for this name. If that block
		/// already holds entities, all of them are removed, so the caller always starts from an
		/// empty block.
		/// </summary>
		public static vdBlock AddBlock(this vdDocument activeDoc, string name)
		{
			vdBlock vdBlock = activeDoc.Blocks.Add(name);
			if (vdBlock.Entities.Count > 0)
			{
				vdBlock.Entities.RemoveAll();
			}
			return vdBlock;
		}
	}
}
