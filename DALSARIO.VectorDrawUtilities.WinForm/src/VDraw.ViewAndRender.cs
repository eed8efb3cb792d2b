/*
 * Maps between the library's line-type names and PenStyleConstant values, and forwards view, zoom,
 * rendering, printing and document-setting calls from the control to its Doc, wrapping library
 * collections in the V* wrapper types. Line styles travel as names: ActivePenStyle turns a
 * constant into a name with GetPenStyleName, looks that name up in Doc.LineTypes, and reads the
 * active line type back through GetPenStyle. Rendering builds a Box from two corners and hands it
 * to the active layout's RenderToGraphics, and the bitmap and file methods are layered on top of
 * that. Most property accessors check Doc for null and fall back to a fixed value, while the
 * methods that reach Doc use it without such a check.
 */
using DALSARIO.Geometry;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Utils;
using DALSARIO.VectorDrawUtilities.Constants;
using DALSARIO.VectorDrawUtilities.Convertor;
using DALSARIO.VectorDrawUtilities.Entity;
using DALSARIO.VectorDrawUtilities.Interface;
using DALSARIO.VectorDrawUtilities.Render;
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using VDrawBaseControl;
using VectorDraw.Geometry;
using VectorDraw.Professional.Utilities;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;

namespace DALSARIO.VectorDrawUtilities.WinForm
{
    public partial class VDraw : UserControl , IVDraw
    {
        /// <summary>
        /// Converts a line type to a pen style by exact, case-sensitive comparison of its Name, so
        /// "Continuous" gives Solid but "continuous" falls through to the final ByLayer. A null
        /// line type and any unlisted name also give ByLayer. Both "DASHED" and "DASHED0" map to
        /// Dash, and both "Continuous" and "SOLID" map to Solid, so different names can collapse to
        /// one constant.
        /// </summary>
        public static PenStyleConstant GetPenStyle(vdLineType vd)
        {
            // Null is handled first so the Name reads below never see a null reference.
            if (vd == null) return PenStyleConstant.ByLayer;
            if (vd.Name == "CENTER") return PenStyleConstant.CENTER;
            if (vd.Name == "DASHDOT") return PenStyleConstant.DASHDOT;
            if (vd.Name == "DASHED") return PenStyleConstant.Dash;
            if (vd.Name == "HIDDEN") return PenStyleConstant.HIDDEN;
            if (vd.Name == "HIDDEN2") return PenStyleConstant.HIDDEN2;
            if (vd.Name == "BORDER") return PenStyleConstant.BORDER;
            if (vd.Name == "BORDER2") return PenStyleConstant.BORDER2;
            if (vd.Name == "BORDERX2") return PenStyleConstant.BORDERX2;
            if (vd.Name == "CENTER2") return PenStyleConstant.CENTER2;
            if (vd.Name == "CENTERX2") return PenStyleConstant.CENTERX2;
            if (vd.Name == "DASHDOT2") return PenStyleConstant.DASHDOT2;
            if (vd.Name == "DASHDOTX2") return PenStyleConstant.DASHDOTX2;
            if (vd.Name == "DASHED2") return PenStyleConstant.DASHED2;
            if (vd.Name == "DASHEDX2") return PenStyleConstant.DASHEDX2;
            if (vd.Name == "DIVIDE") return PenStyleConstant.DIVIDE;
            if (vd.Name == "DIVIDE2") return PenStyleConstant.DIVIDE2;
            if (vd.Name == "DIVIDEX2") return PenStyleConstant.DIVIDEX2;
            if (vd.Name == "DOT") return PenStyleConstant.DOT;
            if (vd.Name == "DOT2") return PenStyleConstant.DOT2;
            if (vd.Name == "DOTX2") return PenStyleConstant.DOTX2;
            if (vd.Name == "HIDDENX2") return PenStyleConstant.HIDDENX2;
            if (vd.Name == "PHANTOM") return PenStyleConstant.PHANTOM;
            if (vd.Name == "PHANTOM2") return PenStyleConstant.PHANTOM2;
            if (vd.Name == "PHANTOMX2") return PenStyleConstant.PHANTOMX2;
            if (vd.Name == "Continuous") return PenStyleConstant.Solid;
            if (vd.Name == "BYLAYER") return PenStyleConstant.ByLayer;
            if (vd.Name == "BYBLOCK") return PenStyleConstant.ByBlock;
            if (vd.Name == "DASHED0") return PenStyleConstant.Dash;
            if (vd.Name == "DOT0") return PenStyleConstant.Dot;
            if (vd.Name == "DASHDOT0") return PenStyleConstant.DashDot;
            if (vd.Name == "DASHDOTDOT0") return PenStyleConstant.DashDotDot;
            if (vd.Name == "INVISIBLE") return PenStyleConstant.Invisible;
            if (vd.Name == "SOLID") return PenStyleConstant.Solid;
            return PenStyleConstant.ByLayer;
        }

        /// <summary>
        /// Converts a pen style to the line-type name that ActivePenStyle looks up in
        /// Doc.LineTypes; checks run top to bottom and the first match wins, and any value not
        /// listed falls back to "SOLID". Round trip example: Solid gives "SOLID", and
        /// GetPenStyle("SOLID") gives Solid again.
        /// </summary>
        public static string GetPenStyleName(PenStyleConstant p)
        {
            if (p == PenStyleConstant.CENTER) return "CENTER";
            if (p == PenStyleConstant.DASHDOT) return "DASHDOT";
            if (p == PenStyleConstant.DASHED) return "DASHED";
            // Dash is matched here, before the later Dash check, so Dash yields "DASHED", and
            // GetPenStyle maps "DASHED" back to Dash.
            if (p == PenStyleConstant.Dash) return "DASHED";
            // HIDDEN yields "HIDDEN" and HIDDEN2 yields "HIDDEN2", so each reads back as itself.
            if (p == PenStyleConstant.HIDDEN) return "HIDDEN";
            if (p == PenStyleConstant.HIDDEN2) return "HIDDEN2";
            if (p == PenStyleConstant.BORDER) return "BORDER";
            if (p == PenStyleConstant.BORDER2) return "BORDER2";
            if (p == PenStyleConstant.BORDERX2) return "BORDERX2";
            if (p == PenStyleConstant.CENTER2) return "CENTER2";
            if (p == PenStyleConstant.CENTERX2) return "CENTERX2";
            if (p == PenStyleConstant.DASHDOT2) return "DASHDOT2";
            if (p == PenStyleConstant.DASHDOTX2) return "DASHDOTX2";
            if (p == PenStyleConstant.DASHED2) return "DASHED2";
            if (p == PenStyleConstant.DASHEDX2) return "DASHEDX2";
            if (p == PenStyleConstant.DIVIDE) return "DIVIDE";
            if (p == PenStyleConstant.DIVIDE2) return "DIVIDE2";
            if (p == PenStyleConstant.DIVIDEX2) return "DIVIDEX2";
            if (p == PenStyleConstant.DOT) return "DOT";
            if (p == PenStyleConstant.DOT2) return "DOT2";
            if (p == PenStyleConstant.DOTX2) return "DOTX2";
            if (p == PenStyleConstant.HIDDENX2) return "HIDDENX2";
            if (p == PenStyleConstant.PHANTOM) return "PHANTOM";
            if (p == PenStyleConstant.PHANTOM2) return "PHANTOM2";
            if (p == PenStyleConstant.PHANTOMX2) return "PHANTOMX2";
            if (p == PenStyleConstant.Solid) return "SOLID";			
			if (p == PenStyleConstant.ByLayer) return "BYLAYER";
            if (p == PenStyleConstant.ByBlock) return "BYBLOCK";
            if (p == PenStyleConstant.Dash) return "DASHED0";
            if (p == PenStyleConstant.Dot) return "DOT0";
            if (p == PenStyleConstant.DashDot) return "DASHDOT0";
            if (p == PenStyleConstant.DashDotDot) return "DASHDOTDOT0";
            if (p == PenStyleConstant.Invisible) return "INVISIBLE";			
			return "SOLID";
			
        }

        /// <summary>
        /// Sets the active dimension style by name; the work happens in the ActiveDimStyle setter.
        /// </summary>
        public void ResetActiveDimStyle() 
        {
            ActiveDimStyle = "STANDARD";
        }

        public void ResetActiveTextStyle()
        {
            ActiveTextStyle = "STANDARD";
        }

        /// <summary>
        /// Reads and writes the document's active line type through the name mapping above, so only
        /// names present in Doc.LineTypes can become active.
        /// </summary>
        public PenStyleConstant ActivePenStyle
        {
            get
            {
                if (Doc != null)
                {
                    return GetPenStyle(Doc.ActiveLineType);
                }
                // Without a document the getter reports Solid, not the ByLayer that GetPenStyle
                // gives for a null line type.
                return PenStyleConstant.Solid;
            }
            set
            {
                if (Doc == null) return;
                // The constant becomes a name via GetPenStyleName and that name is looked up in
                // the document's line-type table, e.g. ByBlock becomes "BYBLOCK" and the entry of
                // that name becomes active.
                Doc.ActiveLineType = Doc.LineTypes.FindName(GetPenStyleName(value));
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public void ResetActivePenStyle()
        {
            // ByLayer is the default here, which GetPenStyleName turns into "BYLAYER".
            ActivePenStyle = PenStyleConstant.ByLayer;
        }

        public double utilGetArcEndAngle(PointD centre, double radius, double startAngle)
        {
            return double.NaN;
        }

        /// <summary>
        /// Exposes the active layer by name; a null Doc gives null on read and makes a write do
        /// nothing.
        /// </summary>
        [Browsable(false)]
        public string ActiveLayer
        {
            get
            {
                if (Doc != null)
                {
                    return Doc.ActiveLayer.Name;
                }
                return null;
            }
            set
            {
                if (Doc != null)
                {
                    // The name is looked up in the layer table; an unknown name finds nothing and
                    // the assignment is skipped, leaving the current layer active.
                    vdLayer layer = Doc.Layers.FindName(value);
                    if (layer != null)
                    {
                        // The flag is set before the layer is switched, and only when a matching
                        // layer was found.
                        Doc.EnableActiveLayerFrozen = true;
                        Doc.ActiveLayer = layer;
                    }
                }
            }
        }

        /// <summary>
        /// Finds the centre of the circle through three 2D points via Globals.ArcFrom3Points; the
        /// radius and start and end angles it also computes are discarded.
        /// </summary>
        public bool utilCentreOf3Pts(PointD pt1, PointD pt2, PointD pt3, out PointD ptCentre)
        {
            gPoint center = new gPoint();
            double radius;
            double sa;
            double ea;

            bool ret = Globals.ArcFrom3Points(new gPoint(pt1.X, pt1.Y), new gPoint(pt2.X, pt2.Y), new gPoint(pt3.X, pt3.Y), out center, out radius, out sa, out ea);
            if (ret)
            {
                ptCentre = new PointD(center.x, center.y);
                return ret;
            }
            // When ArcFrom3Points reports failure the out value is PointD.Empty and false is
            // returned, so callers should test the result before using the centre.
            ptCentre = PointD.Empty;
            return ret;
        }

        /// <summary>
        /// Works like the 2D overload but returns a Point3D; only the X and Y of the inputs are
        /// passed to ArcFrom3Points, and the centre's z comes from the gPoint it returns.
        /// </summary>
        public bool utilCentreOf3Pts(Point3D pt1, Point3D pt2, Point3D pt3, out Point3D ptCentre)
        {
            gPoint center = new gPoint();
            double radius;
            double sa;
            double ea;

            bool ret = Globals.ArcFrom3Points(new gPoint(pt1.X, pt1.Y), new gPoint(pt2.X, pt2.Y), new gPoint(pt3.X, pt3.Y), out center, out radius, out sa, out ea);
            if (ret)
            {
                ptCentre = new Point3D(center.x, center.y, center.z);
                return ret;
            }
            ptCentre = Point3D.Empty;
            return ret;
        }

        public bool GetOSnapPoint(Point3D checkPoint, Point3D referencePoint, short oSnapModes, ref Point3D retPoint)
        {
            return false;            
        }
        public bool GetOSnapPoint(PointD checkPoint, PointD windowPoint, short oSnapModes, ref PointD retPoint)
        {
            return false;            
        }
        /// <summary>
        /// Asks the active layout for object-snap points near a window pixel and returns the first
        /// one found.
        /// </summary>
        public bool GetOSnapPoint(PointD checkPoint, PointD windowPoint, PointD referencePoint, OsnapMode omode, ref PointD retPoint, double SelectingSize)
        {
            // The window point and SelectingSize are truncated to whole pixels, e.g. 10.8 becomes
            // 10, while the check and reference points keep their fractional values as gPoints.
            OsnapPoints osp = Doc.ActiveLayOut.GetOsnapPoints(new System.Drawing.Point((int)windowPoint.X, (int)windowPoint.Y), (int)SelectingSize, new gPoint(checkPoint.X,checkPoint.Y), new gPoint(referencePoint.X, referencePoint.Y), omode,null,false);
            // With no hits the method returns false and leaves retPoint unchanged; with hits only
            // X and Y of retPoint are written, from the first entry.
            if (osp != null && osp.Count > 0)
            {
                retPoint.X = osp[0].x;
                retPoint.Y = osp[0].y;
                return true;
            }
            return false;   
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public void ResetActiveLayer()
        {
            // Selects the layer named "0" through ActiveLayer, so if no such layer exists the
            // active layer stays as it was.
            ActiveLayer = "0";
        }

        /// <summary>
        /// Pen colour index as an int, stored by the document as a short.
        /// </summary>
        [DefaultValue(0)]
        [Browsable(false)]
        [Category("Default Runtime Attribute")]
        [Description("The default colour index to use for drawing outlines.")]
        public int ActivePenColorIndex
        {
            get
            {
                if (Doc != null)
                {
                    return (int)Doc.ActivePenColor.OldColorIndex;
                }
                return 0;
            }
            set
            {
                if (Doc != null)
                {
                    // The int is narrowed to short; in C#'s default unchecked context a value
                    // outside the short range wraps, e.g. 40000 becomes -25536.
                    Doc.ActivePenColor.OldColorIndex = (short)value;
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public void ResetActivePenColorIndex()
        {
            ActivePenColorIndex = 0;
        }

        public void CancelOpenCommand()
        {
            Doc.CommandAction.Cancel();
        }

        public void CancelPrevOpenCommand()
        {
            Doc.CommandAction.Cancel1();
        }

        public bool FreezeActions
        {
            get
            {
                if (Doc != null)
                {
                    return Doc.FreezeActions;
                }
                return false;
            }
            set
            {
                if (Doc != null)
                {
                    Doc.FreezeActions = value;
                }
            }
        }

        /// <summary>
        /// Delegates directly to the document; Doc must be non-null here and in the methods that
        /// follow, as none of them checks it.
        /// </summary>
        public void GarbageCollect()
        {
            Doc.GarbageCollector();
        }

        /// <summary>
        /// Bounding box of the active layout's entities; onlyVisible and recalculate are passed
        /// straight to the library.
        /// </summary>
        public Box GetBoundBox(bool onlyVisible, bool recalculate)
        {
            return Doc.ActiveLayOut.Entities.GetBoundingBox(onlyVisible, recalculate);
        }

        public void Prompt(string msg)
        {
            Doc.Prompt(msg);
        }

        public void Regen()
        {
            Doc.CommandAction.RegenAll();
        }

        /// <summary>
        /// Repaints through the WinForms Control.Refresh of the underlying base control, which
        /// invalidates and repaints it at once.
        /// </summary>
        public void RefreshFast()
        {
            (VdrawControl.BaseControl as System.Windows.Forms.Control).Refresh();
        }

        /// <summary>
        /// Overrides the UserControl refresh so that a Refresh call redraws the drawing control via
        /// its Redraw method instead of running the base implementation.
        /// </summary>
        public override void Refresh()
        {
            VdrawControl.BaseControl.Redraw();
        }

        /// <summary>
        /// Thin wrappers over the library's registry helpers, reading or writing one named value
        /// under the given key.
        /// </summary>
        public void WriteUserValue(RegistryKey key, String SectionName, String Value)
        {
            vdGlobals.writeuservalue(key, SectionName, Value);
        }

        public String GetUserValue(RegistryKey key, String SectionName, String defaultValue)
        {
            return vdGlobals.getuservalue(key, SectionName, defaultValue);
        }

        /// <summary>
        /// Renders the recalculated bounding box of visible entities to a bitmap of the given pixel
        /// size, passing the box corners on to the corner-based overload.
        /// </summary>
        public System.Drawing.Image RenderToBitmap(int destWidth, int destHeight)
        {
            Box boundbBox = GetBoundBox(true, true);
            return RenderToBitmap(GeometryConvert.FromValue(boundbBox.UpperLeft), GeometryConvert.FromValue(boundbBox.LowerRight), destWidth, destHeight);
        }

        /// <summary>
        /// The new bitmap is returned to the caller, who owns it; only the Graphics drawn on it is
        /// disposed here.
        /// </summary>
        public System.Drawing.Image RenderToBitmap(PointD lowerLeft, PointD upperRight, int destWidth, int destHeight)
        {
            System.Drawing.Bitmap retImage = new System.Drawing.Bitmap(destWidth, destHeight);
            using (Graphics g = Graphics.FromImage(retImage))
            {
                double pxSize = Doc.ActiveLayOut.Render.PixelSize;
                // The upper-right corner moves half a pixel right and half a pixel down in drawing
                // units, e.g. with PixelSize 0.1 a corner at (10, 5) becomes (10.05, 4.95); the
                // lower-left corner is unchanged.
                gPoint ur = new gPoint(upperRight.X + pxSize / 2, upperRight.Y - pxSize / 2, 0);
                RenderToGraphics(g, lowerLeft, new PointD(ur.x, ur.y), destWidth, destHeight);
            }
            return retImage;
        }

        public System.Drawing.Image RenderToBitmap(Point3D lowerLeft, Point3D upperRight, int destWidth, int destHeight)
        {
            System.Drawing.Bitmap retImage = new System.Drawing.Bitmap(destWidth, destHeight);
            using (Graphics g = Graphics.FromImage(retImage))
            {
                double pxSize = Doc.ActiveLayOut.Render.PixelSize;
                // Same half-pixel shift as the 2D overload, with the Z coordinate kept as given.
                gPoint ur = new gPoint(upperRight.X + pxSize / 2, upperRight.Y - pxSize / 2, upperRight.Z);
                RenderToGraphics(g, lowerLeft, new Point3D(ur.x, ur.y, ur.z), destWidth, destHeight);
            }
            return retImage;
        }

        /// <summary>
        /// Draws the region between the two corners into any Graphics at the given destination
        /// size; the bitmap overloads call this one.
        /// </summary>
        public void RenderToGraphics(Graphics gr, PointD lowerLeft, PointD upperRight, int destWidth, int destHeight)
        {
            Box box = new VectorDraw.Geometry.Box(GeometryConvert.ToGPoint(lowerLeft), GeometryConvert.ToGPoint(upperRight));
            Doc.ActiveLayOut.RenderToGraphics(gr, box, destWidth, destHeight);
        }

        public void RenderToGraphics(Graphics gr, Point3D lowerLeft, Point3D upperRight, int destWidth, int destHeight)
        {
            Box box = new VectorDraw.Geometry.Box(GeometryConvert.ToGPoint(lowerLeft), GeometryConvert.ToGPoint(upperRight));
            Doc.ActiveLayOut.RenderToGraphics(gr, box, destWidth, destHeight);
        }

        public bool ExportPictureToFile(string filename)
        {
            return Doc.ExportToFile(filename);
        }

        /// <summary>
        /// Builds a single string of the output-format descriptions joined by "|", e.g. three
        /// members give "a|b|c" with no trailing bar, and an empty enum gives "".
        /// </summary>
        private static String GetVDOutputFileFormatEnumDescription()
        {
            String builder = "";
            String[] strings = Enum.GetNames(typeof(VDHelper.VDOutputFileFormatEnum));
            for (int i = 0;i < strings.Length;i++)
            {
                String item = strings[i];
                // Each name is parsed back to its value so the Description extension can read it;
                // Enum.GetNames returns names in value order.
                VDHelper.VDOutputFileFormatEnum en = (VDHelper.VDOutputFileFormatEnum)Enum.Parse(typeof(VDHelper.VDOutputFileFormatEnum), item);
                builder += en.Description();
                if (i != strings.Length - 1) builder += "|";
            }
            return builder;
        }


        public void ExportDistributionFiles(ref StringArray retFiles, string folderName, string fileExtension, string version, bool overwrite)
        {
            Doc.ExportDistributionFiles(ref retFiles, folderName, fileExtension, version, overwrite);
        }

        /// <summary>
        /// Image.Save with only a file name writes in the image's own format, or PNG when GDI+ has
        /// no encoder for it, so the file extension does not pick the format.
        /// </summary>
        public void RenderToFile(string filename, PointD lowerLeft, PointD upperRight, int imgWidth, int imgHeight)
        {
            System.Drawing.Image img = RenderToBitmap(lowerLeft, upperRight,imgWidth, imgHeight);
            img.Save(filename);
        }
        public void RenderToFile(string filename, Point3D lowerLeft, Point3D upperRight, int imgWidth, int imgHeight)
        {
            System.Drawing.Image img = RenderToBitmap(lowerLeft, upperRight, imgWidth, imgHeight);
            img.Save(filename);
        }

        /// <summary>
        /// Renders the whole visible extent; the result is true whenever Save completes, and
        /// failures surface as exceptions.
        /// </summary>
        public bool RenderToFile(string filename, int imgWidth, int imgHeight)
        {
            System.Drawing.Image img = RenderToBitmap(imgWidth, imgHeight);
            img.Save(filename);
            return true;
        }

        /// <summary>
        /// Restores each active setting in a fixed sequence; the layer is reset before the pen
        /// colour and style, so those later setters act after "0" is made the active layer if it
        /// exists.
        /// </summary>
        public void ResetDefaults()
        {
            ResetActiveBasePoint();
            ResetActiveDimStyle();
            ResetActiveFillBkColorIndex();
            ResetActiveFillColorIndex();
            ResetActiveFillMode();
            ResetActiveLayer();
            ResetActiveLineTypeScale();
            ResetActivePenColorIndex();
            ResetActivePenStyle();
            ResetActivePenWidth();
            ResetActiveTextHorizontalJustify();
            ResetActiveTextStyle();
            ResetActiveTextVerticalJustify();
            ResetDefaultLineWeight();
        }

        /// <summary>
        /// Scrolls the active render view by the given offsets in one call to the document.
        /// </summary>
        public void ScrollEx(double dx, double dy)
        {
            Doc.ScrollActiveActionRenderView(dx, dy, true);
        }

        /// <summary>
        /// All ViewToPixel overloads meet at the X, Y, Z form; the 2D forms use Z = 0.
        /// </summary>
        public System.Drawing.Point ViewToPixel(Point3D ptView)
        {
            return ViewToPixel(ptView.X, ptView.Y, ptView.Z);
        }
        public System.Drawing.Point ViewToPixel(PointD ptView)
        {
            return ViewToPixel(ptView.X, ptView.Y);
        }
        public System.Drawing.Point ViewToPixel(double X, double Y)
        {
            return ViewToPixel(X, Y, 0);
        }
        public System.Drawing.Point ViewToPixel(double X, double Y, double Z)
        {
            gPoint src = new gPoint(X, Y, Z);
            // The document's view-to-pixel matrix maps the point, and the cast below truncates
            // toward zero, e.g. 12.9 gives 12 and -0.5 gives 0.
            src = Doc.View2PixelMatrix.Transform(src);
            return new System.Drawing.Point((int)src.x, (int)src.y);
        }

        public Point3D PixelToView(System.Drawing.Point ptPix)
        {
            return PixelToView(ptPix.X, ptPix.Y);
        }
        public Point3D PixelToView(PointD ptPix)
        {
            // Fractional pixel coordinates are truncated to int before transforming, e.g. (3.7,
            // 8.2) is treated as (3, 8).
            return PixelToView((int)ptPix.X, (int)ptPix.Y);
        }
        public Point3D PixelToView(int X, int Y)
        {
            gPoint pt = new gPoint(X, Y);
            // The pixel point starts with Z = 0, and the returned Z is whatever the pixel-to-view
            // matrix produces.
            pt = Doc.Pixel2ViewMatrix.Transform(pt);
            return new Point3D(pt.x, pt.y, pt.z);
        }

        public void Pan()
        {
            Doc.CommandAction.Pan();
        }
        
        public void ZoomAll()
        {
            Doc.CommandAction.Zoom("A", 0, 0);
        }

        /// <summary>
        /// Scales the view by 1 plus _zoomfactor; if _zoomfactor were 0.25 this zooms by 1.25,
        /// while ZoomOut with the same value uses 0.75.
        /// </summary>
        public void ZoomIn()
        {
            Doc.CommandAction.Zoom("S", 1 + _zoomfactor, 0);
        }

        /// <summary>
        /// Same as ZoomIn but with an explicit factor; zf = 0.5 scales by 1.5.
        /// </summary>
        public void ZoomIn(double zf)
        {
            Doc.CommandAction.Zoom("S", 1 + zf, 0);
        }

        public void ZoomOut()
        {
            Doc.CommandAction.Zoom("S", 1 - _zoomfactor, 0);
        }

        /// <summary>
        /// With zf = 0.5 this scales by 0.5; zf of 1 or more gives a scale of zero or below.
        /// </summary>
        public void ZoomOut(double zf)
        {
            Doc.CommandAction.Zoom("S", 1 - zf, 0);
        }

        public void ZoomExtent()
        {
            Doc.CommandAction.Zoom("E", 0, 0);
        }

        public void ZoomRubber()
        {
            Doc.CommandAction.Zoom("W", "USER", "USER");
        }

        public void ZoomPrevious()
        {
            Doc.CommandAction.Zoom("P", "USER", "USER");
        }

        /// <summary>
        /// The window overloads convert their corners to gPoints and pass them as the lower-left
        /// and upper-right of the zoom window.
        /// </summary>
        public void Zoom(PointD lowerleft, PointD upperright)
        {
            Doc.CommandAction.Zoom("W", GeometryConvert.ToGPoint(lowerleft), GeometryConvert.ToGPoint(upperright));
        }

        public void Zoom(Point3D lowerleft, Point3D upperright)
        {
            Doc.CommandAction.Zoom("W", GeometryConvert.ToGPoint(lowerleft), GeometryConvert.ToGPoint(upperright));
        }

        public void Zoom(double lowerx, double lowery, double upperx, double uppery)
        {
            Doc.CommandAction.Zoom("W", new gPoint(lowerx, lowery), new gPoint(upperx, uppery));
        }

        public void Zoom(RectangleD rect)
        {
            // The rectangle's Left/Bottom form the lower corner and Right/Top the upper corner.
            Doc.CommandAction.Zoom("W", new gPoint(rect.Left, rect.Bottom), new gPoint(rect.Right, rect.Top));
        }

        public void Zoom(VBoundBox bound)
        {
            Doc.CommandAction.Zoom("W", new gPoint(bound.LowerLeftX, bound.LowerLeftY), new gPoint(bound.UpperRightX, bound.UpperRightY));
        }

        /// <summary>
        /// Wraps the active layout's printer in a new VPrint on each read; any exception while
        /// doing so is swallowed and gives null.
        /// </summary>
        [Browsable(false)]
        public VPrint PrinterObject
        {
            get
            {
                try
                {
                    return new VPrint(Doc.ActiveLayOut.Printer);
                }
                catch
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Prepares and shows a print preview; the printer settings changed here stay in place
        /// after the preview closes.
        /// </summary>
        public bool PrintPreview(double linewidth)
        {
            Doc.ActiveLayOut.Printer.OutInBlackWhite = true;
            // Every pen-width entry gets the same width, so all pens print equally thick.
            for (int i = 0; i < Doc.ActiveLayOut.Printer.Penwidth.Count; i++)
            {
                Doc.ActiveLayOut.Printer.Penwidth[i] = linewidth;
            }
            // Update runs after the settings change and before the preview so the preview reflects
            // them.
            Doc.ActiveLayOut.Printer.Update();
            return Doc.ActiveLayOut.Printer.DialogPreview();

        }

        public DialogResult PrinterSetup()
        {
            return Doc.ActiveLayOut.Printer.PrinterSetup();
        }

        /// <summary>
        /// Each read creates a fresh wrapper over the document's layer table, or gives null when
        /// there is no document; TextStyles, DimStyles and Selections follow the same rule.
        /// </summary>
        [Browsable(false)]
        public VLayers Layers
        {
            get
            {
                if (Doc != null)
                {
                    return VLayers.Create(Doc.Layers);
                }
                return null;
            }
        }

        [Browsable(false)]
        public VRender DrawToScreen
        {
            get
            {
                // Wraps the active action render, cast to vdRender, so drawing goes to the
                // on-screen view; DrawToMem wraps Doc.ActiveRender instead.
                return VRender.Create((VectorDraw.Render.vdRender)(Doc.ActiveActionRender), this);
            }
        }

        [Browsable(false)]
        public VRender DrawToMem
        {
            get
            {
                return VRender.Create(Doc.ActiveRender, this);
            }
        }

        [Browsable(false)]
        public VDocument Document
        {
            get
            {
                return VDocument.Create(Doc);
            }
        }

        [Browsable(false)]
        public VTextStyles TextStyles
        {
            get
            {
                if (Doc != null)
                {
                    return VTextStyles.Create(Doc.TextStyles);
                }
                return null;
            }
        }

        [Browsable(false)]
        public VDimStyles DimStyles
        {
            get
            {
                if (Doc != null)
                {
                    return VDimStyles.Create(Doc.DimStyles);
                }
                return null;
            }
        }

        /// <summary>
        /// Reports the wheel zoom scale only when it is below 1; a scale of 1 or above, or a
        /// missing document, reads as 0. The setter stores any value.
        /// </summary>
        public double MouseWheelZoomScale
        {
            get
            {
                if (Doc == null) return 0;

                if (Doc.MouseWheelZoomScale < 1)
                    return Doc.MouseWheelZoomScale;
                else return 0;
            }
            set
            {
                if (Doc != null)
                {
                    Doc.MouseWheelZoomScale = value;
                }
            }
        }

        /// <summary>
        /// Derived from the same MouseWheelZoomScale: true when the scale is 1 or above, false
        /// below 1. Setting true stores 1.2 and false stores 0.8, so after setting true
        /// MouseWheelZoomScale reads 0.
        /// </summary>
        public bool InverseMouseWheelZoom
        {
            get
            {
                if (Doc != null)
                {
                    if (Doc.MouseWheelZoomScale < 1)
                        return false;
                    else return true;
                }
                else return true;
            }
            set
            {
                if (Doc != null)
                {
                    if (value == true)
                        Doc.MouseWheelZoomScale = 1.2;
                    else Doc.MouseWheelZoomScale = 0.8;
                }
            }
        }

        [Browsable(false)]
        public VPalette Palette
        {
            get
            {
                // A new VPalette wrapper over Doc.Palette is created on each read.
                return new VPalette(Doc.Palette);
            }
        }

        /// <summary>
        /// This and the following boolean settings pass straight through to the document; with no
        /// document they read as true and writes are ignored.
        /// </summary>
        public bool DisableRedraw
        {
            get
            {
                if (Doc == null) return true;
                return Doc.DisableRedraw;
            }
            set
            {
                if (Doc != null)
                {
                    Doc.DisableRedraw = value;
                }
            }
        }

        public bool DisableShowPrinterPaper
        {
            get
            {
                if (Doc == null) return true;
                return Doc.DisableShowPrinterPaper;
            }
            set
            {
                if (Doc != null)
                {
                    Doc.DisableShowPrinterPaper = value;
                }
            }
        }

        public bool DisableXrefToolTips
        {
            get
            {
                if (Doc == null) return true;
                return Doc.DisableXrefToolTips;
            }
            set
            {
                if (Doc != null)
                {
                    Doc.DisableXrefToolTips = value;
                }
            }
        }

        public bool DisableZoomOnResize
        {
            get
            {
                if (Doc == null) return true;
                return Doc.DisableZoomOnResize;
            }
            set
            {
                if (Doc != null)
                {
                    Doc.DisableZoomOnResize = value;
                }
            }
        }

        public bool AutoFocus
        {
            get
            {
                if (Doc == null) return true;
                return Doc.EnableAutoFocus;
            }
            set
            {
                if (Doc != null)
                {
                    Doc.EnableAutoFocus = value;
                }
            }
        }

        /// <summary>
        /// The declared default is false, yet with no document the getter returns true.
        /// </summary>
        [DefaultValue(false)]
        public bool EnableAutoGripOn
        {
            get
            {
                if (Doc == null) return true;
                return Doc.EnableAutoGripOn;
            }
            set
            {
                if (Doc != null)
                {
                    Doc.EnableAutoGripOn = value;
                }
            }
        }

        public bool FullCircleArc
        {
            get
            {
                if (Doc == null) return true;
                return Doc.EnableFullCircleArc;
            }
            set
            {
                if (Doc != null)
                {
                    Doc.EnableFullCircleArc = value;
                }
            }
        }

        public bool IgnoreLockLayers
        {
            get
            {
                if (Doc == null) return true;
                return Doc.IgnoreLockLayers;
            }
            set
            {
                if (Doc != null)
                {
                    Doc.IgnoreLockLayers = value;
                }
            }
        }

        [Browsable(false)]
        public VSelections Selections
        {
            get
            {
                if (Doc != null)
                {
                    return VSelections.Create(Doc.Selections);
                }
                return null;
            }
        }

        /// <summary>
        /// Explodes through the helper, which receives the whole document.
        /// </summary>
        public void Explode()
        {
            VDHelper.ExplodeAll(Doc);
        }

        /// <summary>
        /// Builds a wrapped colour from a System.Drawing.Color without touching the document, so it
        /// works before Doc is set.
        /// </summary>
        public VColor CreateColor(Color color)
        {
            return new VColor(new vdColor(color));
        }
    }
}
