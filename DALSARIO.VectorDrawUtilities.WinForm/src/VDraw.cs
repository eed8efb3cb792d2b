/*
 * A Windows Forms user control that wraps a VectorDraw framed control and exposes drawing-document
 * settings as properties and methods. Almost all of these forward to the vdDocument returned by
 * Doc. Doc resolves lazily to one of two documents: the framed control's active document or the
 * document held by vdDocumentComponent1. IsGraphic picks which one, and SetDocumentStatus switches
 * between them. The constructor hides parts of the frame and attaches file-format handlers to the
 * component's document. At run time, OnLoad subscribes to the base control's events and applies
 * default display and snap settings. The preCur and preMousePointerFile fields are shared between
 * MouseCursor and MousePointerFile to decide when a cursor change forces a repaint.
 */
using DALSARIO.Geometry;
using DALSARIO.VectorDrawUtilities.Constants;
using DALSARIO.VectorDrawUtilities.Convertor;
using DALSARIO.VectorDrawUtilities.Entity;
using DALSARIO.VectorDrawUtilities.Interface;
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using VectorDraw.Geometry;
using VectorDraw.Professional.Components;
using VectorDraw.Professional.vdObjects;
using gPoint = VectorDraw.Geometry.gPoint;

namespace DALSARIO.VectorDrawUtilities.WinForm
{
    public partial class VDraw : UserControl, IVDraw
    {
        /// <summary>
        /// Document is stored in this field
        /// </summary>
        internal vdDocument doc = null;

        internal Point3D CP;
        internal Point3D osnappt;
        /// <summary>
        /// Returned by CursorPos, but only while Doc resolves to a document.
        /// </summary>
        internal Point3D curPos;

        private double _zoomfactor = 0.1d;
        private VBlock currentBlock;

        /// <summary>
        /// Last standard pointer applied through MouseCursor. Together with preMousePointerFile, it
        /// decides whether the next MouseCursor assignment repaints the base control.
        /// </summary>
        private System.Windows.Forms.Cursor preCur = null;

        /// <summary>
        /// Path of the last cursor file applied through MousePointerFile; MouseCursor resets it to
        /// an empty string. It starts as null, and null differs from string.Empty, so the first
        /// MouseCursor assignment always repaints.
        /// </summary>
        private string preMousePointerFile;

        /// <summary>
        /// Scrollview Bar 숨기기
        /// </summary>
        private ScrollViewHandler scrollView;

        private MouseWheelHandler mouseWheel;

        private MouseEventHandler mouseUp, mouseDown, mouseMove;

        private System.ComponentModel.IContainer components = null;
        private VectorDraw.Professional.Components.vdDocumentComponent vdDocumentComponent1;
        private System.Collections.BitArray data = new System.Collections.BitArray(10, false);
        private int OsnapRectSize = 100;

        /// <summary>
        /// Framed VectorDraw control created by InitializeComponent. The cursor, event and
        /// active-document members all reach the drawing surface through its BaseControl, so it
        /// must exist before any of them run.
        /// </summary>
        public vdControls.vdFramedControl VdrawControl { get; private set; }

        /// <summary>
        /// Chooses the document SetDocument resolves: true selects the framed control's active
        /// document, false selects vdDocumentComponent1's document. It changes only through
        /// SetDocumentStatus, which also re-resolves Doc.
        /// </summary>
        public bool IsGraphic { get; private set; } = true;

        public VDraw()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
            // Each call turns off one layout style of the frame; together the six calls switch off
            // the lower-left, single-frame, back-menu, status-options, advanced-cursor and
            // status-bar styles.
            VdrawControl.SetLayoutStyle(vdControls.vdFramedControl.LayoutStyle.FixedLowerLeft, false);
            VdrawControl.SetLayoutStyle(vdControls.vdFramedControl.LayoutStyle.FixedSingle, false);
            VdrawControl.SetLayoutStyle(vdControls.vdFramedControl.LayoutStyle.Backmenu, false);
            VdrawControl.SetLayoutStyle(vdControls.vdFramedControl.LayoutStyle.statusops, false);
            VdrawControl.SetLayoutStyle(vdControls.vdFramedControl.LayoutStyle.Advcursor, false);
            VdrawControl.SetLayoutStyle(vdControls.vdFramedControl.LayoutStyle.statusbar, false);
            // The double-click hook goes on the base control, so it fires for clicks on the
            // drawing surface and can cancel the control's own handling.
            VdrawControl.BaseControl.vdMouseDoubleClick +=
                OnMouseDoubleClick;
            //document load and save
            vdDocumentComponent1.Document.OnLoadUnknownFileName +=
                Document_OnLoadUnknownFileName;
            // Like the load handler just above, these save, filter and format handlers are
            // attached to vdDocumentComponent1's document, the one Doc uses when IsGraphic is
            // false. The framed control's active document is not wired to them here.
            vdDocumentComponent1.Document.OnSaveUnknownFileName +=
                Document_OnSaveUnknownFileName;
            vdDocumentComponent1.Document.OnGetOpenFileFilterFormat +=
                Document_OnGetOpenFileFilterFormat;
            vdDocumentComponent1.Document.OnGetSaveFileFilterFormat +=
                Document_OnGetSaveFileFilterFormat;
            vdDocumentComponent1.Document.OnIsValidOpenFormat +=
                Document_OnIsValidOpenFormat;
        }

        /// <summary>
        /// Cancels the framed control's default double-click handling whenever the clicked pixel
        /// lies inside a viewport of the active layout. Clicks outside every viewport keep the
        /// default behaviour.
        /// </summary>
        private void OnMouseDoubleClick(
            System.Windows.Forms.MouseEventArgs e,
            ref bool cancel)
        {
            // The mouse position is passed as a pixel point, and a null result means no viewport
            // lies under the pointer.
            if (VdrawControl.BaseControl.ActiveDocument.ActiveLayOut
                    .GetViewportFromPoint(new System.Drawing.Point(e.X, e.Y)) != null)
                cancel = true;
        }

        /// <summary>
        /// Current Document
        /// </summary>
        public VectorDraw.Professional.vdObjects.vdDocument Doc
        {
            // The first read while doc is null calls SetDocument, which assigns through the setter
            // below. Every null check on Doc in this class therefore also tries to resolve the
            // document, and can still yield null if the chosen source holds none.
            get
            {
                if (doc == null)
                    SetDocument();
                return doc;
            }

            // Stores the value directly with no re-resolution. Assigning null makes the next read
            // resolve again through SetDocument.
            set => doc = value;
        }

        public double ClientHeight
        {
            get
            {
                if (Doc != null)
                    return Doc.ActiveLayOut.ViewSize;
                else
                    return 0;
            }
            set
            {
                if (Doc != null)
                    Doc.ViewSize = value;
            }
        }

        public double ClientWidth
        {
            // Width is derived from the view height and the display's aspect ratio. Example:
            // ViewSize 100 on an 800 by 400 display gives 100 * 800 / 400 = 200. Being double
            // arithmetic, a zero DisplayHeight yields infinity or NaN rather than an exception.
            get
            {
                if (Doc != null)
                    return Doc.ActiveLayOut.ViewSize * Doc.ActiveLayOut.DisplayWidth / Doc.ActiveLayOut.DisplayHeight;
                return 0;
            }

            set
            {
                if (Doc != null)
                {
                    Doc.ActiveLayOut.ViewSize = value;
                    var currentVp = Doc.ActiveLayOut.ActiveViewPort;
                }
            }
        }

        public Point3D CursorPos
        {
            // Falls back to a new default Point3D when no document resolves; otherwise returns the
            // stored curPos.
            get
            {
                if (Doc != null)
                    return curPos;
                return new Point3D();
            }
        }
        #region ActiveFillColor

        [Category("Default Runtime Attribute")]
        [DefaultValue(0)]
        [Description(@"The default colour index for region filling.")]
        public int ActiveFillColorIndex
        {
            get
            {
                if (Doc != null)
                    return Doc.ActiveHatchProperties.FillColor.OldColorIndex;
                else
                    return 0;
            }
            // The int is narrowed to short. In the default unchecked context, values outside the
            // short range wrap, so 70000 is stored as 70000 - 65536 = 4464.
            set
            {
                if (Doc != null)
                    Doc.ActiveHatchProperties.FillColor.OldColorIndex = (short)value;
            }
        }

        #endregion ActiveFillColor

        #region MouseCursor

        public MouseCursorEnum MouseCursor
        {
            get
            {
                // Reads the custom pointer that the setter sets. Default when none is set; a custom
                // pointer that matches none of the cursors below also falls through to the default.
                var cursor = VdrawControl.BaseControl.GetCustomMousePointer();
                if (cursor == null)
                {
                    return MouseCursorEnum.DEFAULT;
                }
                // The checks run in order and the first match wins, which matters where two enum
                // members share one cursor.
                if (cursor == System.Windows.Forms.Cursors.Arrow)
                {
                    return MouseCursorEnum.ARROW;
                }
                if (cursor == System.Windows.Forms.Cursors.Cross)
                {
                    return MouseCursorEnum.CROSS;
                }
                if (cursor == System.Windows.Forms.Cursors.IBeam)
                {
                    return MouseCursorEnum.IBEAM;
                }
                if (cursor == System.Windows.Forms.Cursors.SizeAll)
                {
                    return MouseCursorEnum.SIZEALL;
                }
                if (cursor == System.Windows.Forms.Cursors.SizeNESW)
                {
                    return MouseCursorEnum.SIZENESW;
                }

                if (cursor == System.Windows.Forms.Cursors.SizeNS)
                {
                    return MouseCursorEnum.SIZENS;
                }

                if (cursor == System.Windows.Forms.Cursors.SizeNWSE)
                {
                    return MouseCursorEnum.SIZENWSE;
                }

                if (cursor == System.Windows.Forms.Cursors.SizeWE)
                {
                    return MouseCursorEnum.SIZEWE;
                }

                if (cursor == System.Windows.Forms.Cursors.UpArrow)
                {
                    return MouseCursorEnum.UPARROW;
                }

                if (cursor == System.Windows.Forms.Cursors.WaitCursor)
                {
                    return MouseCursorEnum.WAIT;
                }

                if (cursor == System.Windows.Forms.Cursors.No)
                {
                    return MouseCursorEnum.NO;
                }

                if (cursor == System.Windows.Forms.Cursors.AppStarting)
                {
                    return MouseCursorEnum.APPSTARTING;
                }

                // SIZE and SIZEALL both set Cursors.SizeAll, and the SIZEALL test above matches
                // that cursor first, so a pointer set as SIZE reads back as SIZEALL.
                if (cursor == System.Windows.Forms.Cursors.SizeAll)
                {
                    return MouseCursorEnum.SIZE;
                }

                if (cursor == System.Windows.Forms.Cursors.Hand)
                {
                    return MouseCursorEnum.HAND;
                }

                return MouseCursorEnum.DEFAULT;
            }
            set
            {
                System.Windows.Forms.Cursor cur = null;
                // DEFAULT maps to a null pointer, which the getter reads back as DEFAULT.
                if (value == MouseCursorEnum.DEFAULT)
                {
                    cur = null;
                }
                else if (value == MouseCursorEnum.ARROW)
                {
                    cur = System.Windows.Forms.Cursors.Arrow;
                }
                else if (value == MouseCursorEnum.CROSS)
                {
                    cur = System.Windows.Forms.Cursors.Cross;
                }
                else if (value == MouseCursorEnum.IBEAM)
                {
                    cur = System.Windows.Forms.Cursors.IBeam;
                }
                else if (value == MouseCursorEnum.SIZEALL)
                {
                    cur = System.Windows.Forms.Cursors.SizeAll;
                }
                else if (value == MouseCursorEnum.SIZENESW)
                {
                    cur = System.Windows.Forms.Cursors.SizeNESW;
                }
                else if (value == MouseCursorEnum.SIZENS)
                {
                    cur = System.Windows.Forms.Cursors.SizeNS;
                }
                else if (value == MouseCursorEnum.SIZENWSE)
                {
                    cur = System.Windows.Forms.Cursors.SizeNWSE;
                }
                else if (value == MouseCursorEnum.SIZEWE)
                {
                    cur = System.Windows.Forms.Cursors.SizeWE;
                }
                else if (value == MouseCursorEnum.UPARROW)
                {
                    cur = System.Windows.Forms.Cursors.UpArrow;
                }
                else if (value == MouseCursorEnum.WAIT)
                {
                    cur = System.Windows.Forms.Cursors.WaitCursor;
                }
                else if (value == MouseCursorEnum.NO)
                {
                    cur = System.Windows.Forms.Cursors.No;
                }
                else if (value == MouseCursorEnum.APPSTARTING)
                {
                    cur = System.Windows.Forms.Cursors.AppStarting;
                }
                else if (value == MouseCursorEnum.SIZE)
                {
                    cur = System.Windows.Forms.Cursors.SizeAll;
                }
                else if (value == MouseCursorEnum.HAND)
                {
                    cur = System.Windows.Forms.Cursors.Hand;
                }
                else
                {
                    // Any value not listed above, for example an integer cast to the enum, ends
                    // here and shows the cross pointer.
                    cur = System.Windows.Forms.Cursors.Cross;
                }

                // The pointer is set on the base control, where the getter reads it.
                VdrawControl.BaseControl.SetCustomMousePointer(cur);

                // A repaint is forced only when something custom may still be on screen. Trace: at
                // start preCur is null and the path is null, so the first set repaints. After
                // setting DEFAULT, preCur is null and the path is empty, so the next set skips the
                // repaint. After setting ARROW, preCur is non-null, so the next set repaints.
                if (preCur != null || preMousePointerFile != string.Empty)
                    VdrawControl.BaseControl.Refresh();

                // Records this pointer and clears the file path. A later MousePointerFile
                // assignment with any non-empty path therefore repaints.
                preCur = cur;
                preMousePointerFile = string.Empty;
            }
        }

        #endregion MouseCursor

        #region ActiveLayout

        #endregion ActiveLayout

        #region ActiveLineTypeScale

        [Category("Default Runtime Attribute")]
        [DefaultValue(1d)]
        [Description(@"The default scale of line type.")]
        [Browsable(false)]
        public double ActiveLineTypeScale
        {
            get
            {
                if (Doc != null)
                    return Doc.LineTypeScale;
                else
                    return 0;
            }
            set
            {
                if (Doc != null)
                    Doc.LineTypeScale = value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public void ResetActiveLineTypeScale()
        {
        }

        #endregion ActiveLineTypeScale

        #region ActivePenWidth

        [Category("Default Runtime Attribute")]
        [DefaultValue(0.0)]
        [Description(@"The default width of pen for drawing outlines.")]
        public double ActivePenWidth
        {
            get
            {
                if (Doc != null)
                    return Doc.ActivePenWidth;
                else
                    return 0;
            }
            set
            {
                Doc.ActivePenWidth = value;
            }
        }

        #endregion ActivePenWidth

        #region LineWeight/ResetLineweight

        /// <summary>
        /// The Reset methods paired with properties follow the Windows Forms designer convention
        /// that lets the property grid restore a value. This one writes 0.0, matching the
        /// DefaultValue attribute above.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public void ResetActivePenWidth() => ActivePenWidth = 0.0;

        /// <summary>
        /// Reads and writes the same Doc.ActiveLineWeight as ActiveLineWeight further down, so the
        /// two properties always report the same value. The enum casts convert by underlying
        /// number, so LineWeightConstant members must share their numbers with VdConstLineWeight.
        /// </summary>
        public LineWeightConstant DefaultLineWeight
        {
            get
            {
                if (Doc != null)
                    return (LineWeightConstant)Doc.ActiveLineWeight;
                else
                    return LineWeightConstant.ByDocumentDefault;
            }
            set
            {
                if (Doc != null)
                {
                    Doc.ActiveLineWeight = (VectorDraw.Professional.Constants.VdConstLineWeight)value;
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public void ResetDefaultLineWeight()
        {
            DefaultLineWeight = LineWeightConstant.ByDocumentDefault;
        }

        #endregion LineWeight/ResetLineweight

        #region ActiveFillMode

        [Browsable(false)]
        [Category("Default Runtime Attribute")]
        [DefaultValue(FillModeConstant.None)]
        [Description(@"The default style of region filling.")]
        public FillModeConstant ActiveFillMode
        {
            // With no document the getter reports Solid, while the reset method and DefaultValue
            // use None. The casts between FillModeConstant and VdConstFill go by underlying
            // number.
            get
            {
                if (Doc != null)
                    return (FillModeConstant)Doc.ActiveHatchProperties.FillMode;
                else
                    return FillModeConstant.Solid;
            }
            set
            {
                if (Doc != null)
                    Doc.ActiveHatchProperties.FillMode = (VectorDraw.Professional.Constants.VdConstFill)value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public void ResetActiveFillMode() => ActiveFillMode = FillModeConstant.None;

        #endregion ActiveFillMode

        #region ActiveFillColorIndex, ActiveFillBkcolorIndex

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public void ResetActiveFillColorIndex() => ActiveFillColorIndex = 0;

        [Browsable(false)]
        [Category("Default Runtime Attribute")]
        [DefaultValue(0)]
        [Description(@"The default background colour for region filling.")]
        public int ActiveFillBkColorIndex
        {
            get
            {
                if (Doc != null)
                    return Doc.ActiveHatchProperties.FillBkColor.OldColorIndex;
                else
                    return 0;
            }
            // Narrowed to short in the same way as ActiveFillColorIndex, so out-of-range ints
            // wrap.
            set
            {
                if (Doc != null)
                    Doc.ActiveHatchProperties.FillBkColor.OldColorIndex = (short)value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public void ResetActiveFillBkColorIndex() => ActiveFillBkColorIndex = 0;

        #endregion ActiveFillColorIndex, ActiveFillBkcolorIndex

        #region ActiveFillBkColor

        [Browsable(false)]
        [Category("Default Runtime Attribute")]
        [Description(@"The default background colour for region filling.")]
        public vdColor ActiveFillBkColor => Doc.ActiveHatchProperties.FillBkColor;

        #endregion ActiveFillBkColor

        #region SBPROGRESSCOLORIndex

        [Category("StatusBar")]
        [Description(@"Progress Color of StatusBar.")]
        [DefaultValue(16)]
        public int SBPROGRESSCOLORIndex
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        #endregion SBPROGRESSCOLORIndex

        #region IsBlackAndWhite

        [Description(@"Enable/Disable Black and White rendering.")]
        public bool IsBlackAndWhite
        {
            // The flag is stored on the active layout's render object, so it applies to whichever
            // layout is active at the time of the call. With no document the getter reports false.
            get
            {
                return Doc != null && Doc.ActiveLayOut.Render.IsBlackAndWhite;
            }
            set
            {
                if (Doc != null)
                    Doc.ActiveLayOut.Render.IsBlackAndWhite = value;
            }
        }

        #endregion IsBlackAndWhite

        #region EnableProgressBar

        [Category("Appearance")]
        [DefaultValue(true)]
        [Description(@"Enable/Disable the status progress bar.")]
        public bool EnableProgressBar
        {
            get
            {
                return true;
            }
            set
            {
            }
        }

        #endregion EnableProgressBar

        #region Scrollbar Query

        public ScrollbarConstant ScrollBar
        {
            get
            {
                return ScrollbarConstant.Both;
            }

            set
            {
            }
        }

        #endregion Scrollbar Query
        /// <summary>
        /// Builds a new VLayout wrapper around the active layout on every read, so two reads give
        /// two distinct wrapper objects.
        /// </summary>
        [Browsable(false)]
        public VLayout ActiveLayout { get { return new VLayout(Doc.ActiveLayOut); } }

        #region BasePoint

        [Browsable(false)]
        public Point3D ActiveBasePoint
        {
            // Converts from the library's gPoint to Point3D. With no document the getter returns
            // the origin and the setter does nothing.
            get
            {
                if (Doc == null)
                    return new Point3D(0, 0, 0);
                return GeometryConvert.FromValue(Doc.BasePoint);
            }
            set
            {
                if (Doc != null)
                    Doc.BasePoint = new gPoint(value.X, value.Y, value.Z);
            }
        }

        #endregion BasePoint

        #region ActiveTextHeight

        public double ActiveTextHeight
        {
            get
            {
                if (Doc != null)
                    return Doc.ActiveTextStyle.Height;
                else
                    return 0d;
            }
        }

        #endregion ActiveTextHeight/ActiveTextStyle

        #region LineWeight

        public LineWeightConstant ActiveLineWeight
        {
            get
            {
                if (Doc != null)
                    return (LineWeightConstant)Doc.ActiveLineWeight;
                else
                    return LineWeightConstant.ByDocumentDefault;
            }
            set
            {
                if (Doc != null)
                {
                    Doc.ActiveLineWeight = (VectorDraw.Professional.Constants.VdConstLineWeight)value;
                }
            }
        }

        #endregion LineWeight

        #region PenCaps

        /// <summary>
        /// Maps the On/Off enum onto the PenCapEx flag. Every value other than On, including
        /// out-of-range ones, clears the flag.
        /// </summary>
        public PenCapsConstant PenCaps
        {
            get
            {
                if (PenCapEx)
                {
                    return PenCapsConstant.On;
                }

                return PenCapsConstant.Off;
            }
            set
            {
                if (value == PenCapsConstant.On)
                {
                    PenCapEx = true;
                }
                else
                {
                    PenCapEx = false;
                }
            }
        }

        #endregion PenCaps

        #region SetMousePtrFile

        [Browsable(false)]
        public string MousePointerFile
        {
            // Write-only. It loads the cursor through the Win32PInvoke wrapper, wraps the returned
            // handle in a Cursor, and installs it as the base control's custom pointer.
            set
            {
                var tmpCursor = new Cursor(Win32PInvoke.LoadCursorFromFile(value));
                VdrawControl.BaseControl.SetCustomMousePointer(tmpCursor);

                // Repaints only when the path differs from the last one. preCur is left as is, and
                // because the stored path is now non-empty, the next MouseCursor assignment
                // repaints regardless.
                if (preMousePointerFile != value)
                    VdrawControl.BaseControl.Refresh();

                preMousePointerFile = value;
            }
        }

        #endregion SetMrPntrFile

        #region COLORTRANS

        /// <summary>
        /// Creates a new ColorTrans bound to this control on every read.
        /// </summary>
        public ColorTrans Transparency => ColorTrans.Create(this);

        #endregion COLORTRANS

        #region ActiveDimStyle

        [Browsable(false)]
        public string ActiveDimStyle
        {
            get
            {
                if (Doc != null)
                    return Doc.ActiveDimStyle.Name;
                else
                    return "";
            }
            set
            {
                // An unknown name leaves the active dimension style unchanged.
                if (Doc != null)
                    Doc.ActiveDimStyle = Doc.DimStyles.FindName(value) ?? Doc.ActiveDimStyle;
            }
        }

        #endregion ActiveDimStyle

        #region ActiveTextStyle(dbname과 상속 관계라서 browsable(false) 처리)

        [Browsable(false)]
        public string ActiveTextStyle
        {
            get
            {
                if (Doc != null)
                    return Doc.ActiveTextStyle.Name;
                else
                    return "";
            }
            set
            {
                if (Doc != null)
                {
                    // Spaces are turned into underscores before the lookup, so "My Style" is
                    // looked up as "My_Style". Names stored with spaces are therefore not found by
                    // this setter; a name not found leaves the active style unchanged.
                    var styleName = value.Replace(" ", "_");
                    Doc.ActiveTextStyle = Doc.TextStyles.FindName(styleName) ?? Doc.ActiveTextStyle;
                }
            }
        }

        #endregion ActiveTextStyle(dbname과 상속 관계라서 browsable(false) 처리)

        #region ActiveFillColor

        /// <summary>
        /// The null-conditional returns null when no document resolves.
        /// </summary>
        public vdColor ActiveFillColor => Doc?.ActiveHatchProperties.FillColor;

        #endregion ActiveFillColor

        #region SnapMode

        [Browsable(false)]
        [DefaultValue(false)]
        public bool SnapMode
        {
            // With no document the getter reports true, even though DefaultValue is false; the
            // setter then does nothing.
            get
            {
                return Doc == null || Doc.SnapMode;
            }
            set
            {
                if (Doc != null)
                    Doc.SnapMode = value;
            }
        }

        #endregion SnapMode

        #region PixelSize

        [Browsable(false)]
        public double PixelSize
        {
            get
            {
                if (Doc != null)
                    return Doc.ActiveLayOut.PixelSize;
                else
                    return 0d;
            }
        }

        #endregion PixelSize

        #region OpenLoops

        [Browsable(false)]
        public int OpenLoops
        {
            get
            {
                // Reports the count from the document's command action, or 0 when no document
                // resolves.
                if (Doc != null)
                    return Doc.CommandAction.OpenLoops;
                else
                    return 0;
            }
        }

        #endregion OpenLoops

        #region ActiveTextJustification

        /// <summary>
        /// DefaultValue names the library's VdTextVerBottom, while the no-document fallback and the
        /// reset use TextVerticalJustificationFlag.Bottom. The casts between the two enums go by
        /// underlying number.
        /// </summary>
        [Browsable(false)]
        [Category("Default Runtime Attribute")]
        [DefaultValue(VectorDraw.Professional.Constants.VdConstVerJust.VdTextVerBottom)]
        [Description(@"The default vertical justification for text.")]
        public TextVerticalJustificationFlag ActiveTextVerticalJustify
        {
            get
            {
                if (Doc != null)
                    return (TextVerticalJustificationFlag)Doc.ActiveTextVerJustify;
                else
                    return TextVerticalJustificationFlag.Bottom;
            }
            set
            {
                if (Doc != null)
                    Doc.ActiveTextVerJustify = (VectorDraw.Professional.Constants.VdConstVerJust)value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public void ResetActiveTextVerticalJustify() => ActiveTextVerticalJustify = TextVerticalJustificationFlag.Bottom;

        [Browsable(false)]
        [Category("Default Runtime Attribute")]
        public TextHorizontalJustificationFlag ActiveTextHorizontalJustify
        {
            get
            {
                // Falls back to Left with no document, the same value
                // ResetActiveTextHorizontalJustify writes.
                if (Doc != null)
                    return (TextHorizontalJustificationFlag)Doc.ActiveTextHorJustify;
                else
                    return TextHorizontalJustificationFlag.Left;
            }
            set
            {
                if (Doc != null)
                    Doc.ActiveTextHorJustify = (VectorDraw.Professional.Constants.VdConstHorJust)value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public void ResetActiveTextHorizontalJustify() => ActiveTextHorizontalJustify = TextHorizontalJustificationFlag.Left;

        #endregion ActiveTextJustification

        #region SnapSpaceX, SnapSpaceY

        /// <summary>
        /// Writes both snap spacings straight to Doc. GetSnapSpace reads the same two values back
        /// through out parameters.
        /// </summary>
        public void SetSnapSpace(double x, double y)
        {
            Doc.SnapSpaceX = x;
            Doc.SnapSpaceY = y;
        }

        public void GetSnapSpace(out double x, out double y)
        {
            x = Doc.SnapSpaceX;
            y = Doc.SnapSpaceY;
        }

        #endregion SnapSpaceX, SnapSpaceY

        #region InsertBlock대화상자

        public void GetInsertBlockDialog()
        {
        }

        #endregion InsertBlock대화상자

        #region Layer대화상자

        /// <summary>
        /// Runs the document's LayerControl command action.
        /// </summary>
        public void GetLayerDialog()
        {
            Doc.CommandAction.LayerControl();
        }

        #endregion Layer대화상자

        #region 문서상태

        /// <summary>
        /// Follows the designer convention: the base point is written to designer code only when it
        /// differs from Point3D.Empty, and ResetActiveBasePoint restores that value.
        /// </summary>
        private bool ShouldSerializeActiveBasePoint() => ActiveBasePoint != Point3D.Empty;
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public void ResetActiveBasePoint() => ActiveBasePoint = Point3D.Empty;

        /// <summary>
        /// Switches the document source and re-resolves at once, replacing doc even if one was
        /// already held. Example: SetDocumentStatus(false) makes Doc return
        /// vdDocumentComponent1.Document, and every property read afterwards acts on that document.
        /// </summary>
        public void SetDocumentStatus(bool Graphic)
        {
            IsGraphic = Graphic;
            SetDocument();
        }

        #endregion 문서상태

        #region Handle table
        /// <summary>
        /// Maps the string form of each handle's hash code to its VHandle.
        /// </summary>
        public Hashtable handleTable = new Hashtable();

        /// <summary>
        /// Keeps the first VHandle for each key. A later one whose Handle has the same hash code,
        /// whether it is the same handle or a colliding one, is ignored rather than replacing the
        /// entry.
        /// </summary>
        public void AddHandle(VHandle hd)
        {
            if (!handleTable.Contains(hd.Handle.GetHashCode().ToString()))
            {
                handleTable.Add(hd.Handle.GetHashCode().ToString(), hd);
            }
        }

        #endregion Handle table

        #region 기타 정의

        /// <summary>
        /// Assigns through the Doc setter rather than the getter, so resolving never re-enters the
        /// lazy check in the getter.
        /// </summary>
        private void SetDocument()
        {
            if (this.IsGraphic)
                Doc = VdrawControl.BaseControl.ActiveDocument;
            else
                Doc = vdDocumentComponent1.Document;
        }

        /// <summary>
        /// Runs only outside the designer. It subscribes to the base control's drawing, input,
        /// document and resize events, then resolves the document and applies default display,
        /// grip, URL and object-snap settings. Only the document resolved at this moment receives
        /// these defaults. A document switched in later through SetDocumentStatus gets only what
        /// ResetDefaultStyle re-applies.
        /// </summary>
        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);
            if (!this.DesignMode)
            {
                //Events
                VdrawControl.BaseControl.Draw += BaseControl_Draw;
                VdrawControl.BaseControl.DrawAfter += BaseControl_DrawAfter;
                VdrawControl.BaseControl.DrawAfterFigure += BaseControl_DrawAfterFigure;
                VdrawControl.BaseControl.DrawBackground += BaseControl_DrawBackground;
                VdrawControl.BaseControl.DrawFigure += BaseControl_DrawFigure;
                VdrawControl.BaseControl.DrawOverAll += BaseControl_DrawOverAll;
                VdrawControl.BaseControl.DoubleClick += BaseControl_DoubleClick;
                VdrawControl.BaseControl.MouseMoveAfter += BaseControl_MouseMoveAfter;
                VdrawControl.BaseControl.KeyDown += BaseControl_KeyDown;
                VdrawControl.BaseControl.KeyUp += BaseControl_KeyUp;
                VdrawControl.BaseControl.KeyPress += BaseControl_KeyPress;
                VdrawControl.BaseControl.AfterNewDocument += BaseControl_AfterNewDocument;
                VdrawControl.BaseControl.AfterOpenDocument += BaseControl_AfterOpenDocument;
                VdrawControl.BaseControl.IsValidOpenFormat += BaseControl_IsValidOpenFormat;
                VdrawControl.BaseControl.OpenUrl += BaseControl_OpenUrl;
                VdrawControl.BaseControl.ResizeControlWindow += BaseControl_ResizeControlWindow;
                VdrawControl.BaseControl.vdMouseMove += BaseControl_vdMouseMove;
                VdrawControl.BaseControl.vdPaint += BaseControl_vdPaint;
                VdrawControl.ChangeCoord += vdraw_ChangeCoord;

                // Resolution happens after the event hookups and before the settings below, which
                // use the doc field directly and need it already set.
                SetDocument();

                doc.EnableAutoGripOn = false;
                doc.ShowUCSAxis = false;
                doc.GlobalRenderProperties.AxisSize = 10;
                doc.GlobalRenderProperties.CrossSize = 10;
                doc.GlobalRenderProperties.PickSize = 10;
                doc.GlobalRenderProperties.SelectingCrossColor = System.Drawing.Color.Transparent;
                doc.GlobalRenderProperties.SelectingWindowColor = System.Drawing.Color.Transparent;
                doc.PenCapsSquare = false;
                doc.EnableActiveLayerFrozen = true;
                doc.EnableUrls = false;
                // The four snap kinds (end, mid, center and insertion) are combined as bit flags
                // into one mode value.
                doc.osnapMode = VectorDraw.Geometry.OsnapMode.END | VectorDraw.Geometry.OsnapMode.MID |
                                VectorDraw.Geometry.OsnapMode.CEN | VectorDraw.Geometry.OsnapMode.INS;
                doc.OsnapModePreserve = true;
            }
        }

        /// <summary>
        /// Re-applies part of the OnLoad defaults to the current document; PenCapsSquare,
        /// EnableUrls and the object-snap settings are left unchanged. The Doc check runs the lazy
        /// resolution first, so the doc field used below is set.
        /// </summary>
        public void ResetDefaultStyle()
        {
            if (Doc != null)
            {
                doc.EnableAutoGripOn = false;
                doc.ShowUCSAxis = false;
                doc.GlobalRenderProperties.AxisSize = 10;
                doc.GlobalRenderProperties.CrossSize = 10;
                doc.GlobalRenderProperties.PickSize = 10;
                doc.GlobalRenderProperties.SelectingCrossColor = System.Drawing.Color.Transparent;
                doc.GlobalRenderProperties.SelectingWindowColor = System.Drawing.Color.Transparent;
                doc.EnableActiveLayerFrozen = true;
            }
        }

        private void vdraw_ChangeCoord(short stype, double x, double y, double z, ref string NewString)
        {
        }

        /// <summary>
        /// Accepts exactly five endings, matched case-insensitively with the invariant culture, so
        /// "PLAN.DWG" passes. Because only the end of the string is tested, a full path works as
        /// well. Every other ending sets success to false.
        /// </summary>
        private void Document_OnIsValidOpenFormat(object sender, string extension, ref bool success)
        {
            if (extension.EndsWith(".dwg", true, System.Globalization.CultureInfo.InvariantCulture))
            {
                success = true;
            }
            else if (extension.EndsWith(".dgn", true, System.Globalization.CultureInfo.InvariantCulture))
            {
                success = true;
            }
            else if (extension.EndsWith(".wmf", true, System.Globalization.CultureInfo.InvariantCulture))
            {
                success = true;
            }
            else if (extension.EndsWith(".emf", true, System.Globalization.CultureInfo.InvariantCulture))
            {
                success = true;
            }
            else if (extension.EndsWith(".dxf", true, System.Globalization.CultureInfo.InvariantCulture))
            {
                success = true;
            }
            else
            {
                success = false;
            }
        }

        /// <summary>
        /// Builds Description|pattern pairs for five save formats and collects a matching
        /// '?'-prefixed token for each in tmpstr. The result ends with "DXF 12
        /// (*.dxf)|*.dxf||?VDML?VDCL?DXF2004?DXF2000?DXF12".
        /// </summary>
        private void Document_OnGetSaveFileFilterFormat(ref string saveFilter)
        {
            var tmpstr = "";
            saveFilter = "";
            saveFilter += "VDML (*.vdml)|*.vdml|";
            tmpstr += "?VDML";
            saveFilter += "vdcl (*.vdcl)|*.vdcl|";
            tmpstr += "?VDCL";

            saveFilter += "DXF 2004 (*.dxf)|*.dxf|";
            tmpstr += "?DXF2004";
            saveFilter += "DXF 2000 (*.dxf)|*.dxf|";
            tmpstr += "?DXF2000";
            saveFilter += "DXF 12 (*.dxf)|*.dxf|";
            tmpstr += "?DXF12";

            // The extra bar closes the filter list before the token tail. The tokens follow in the
            // same order as the five entries above, so adding or reordering an entry means
            // changing both strings together.
            saveFilter += "|";
            saveFilter += tmpstr;
        }

        private void Document_OnGetOpenFileFilterFormat(ref string openFilter)
        {

            // Description|pattern pairs joined by bars: first a combined entry listing .vdml,
            // .vdcl and .dxf, then one entry per format, then an all-files entry. The string ends
            // with a double bar.
            openFilter = "All Drawing Files (*.vdml;*.vdcl;*.dxf)|*.vdml;*.vdcl;*.dxf;";
            openFilter += "|VDML Document (*.vdml)|*.vdml";
            openFilter += "|vdcl Document (*.vdcl)|*.vdcl";
            openFilter += "|VectorDraw Files (*.DXF)|*.DXF";
            openFilter += "|All Files(*.*)|*.*||";
        }

        /// <summary>
        /// success starts false and stays false for any other ending. The .dwg, .dgn and .dxf names
        /// all go through ConversionUtilities.SaveDwg, and its return value becomes success.
        /// Endings here are matched ignoring case in the current culture, unlike the
        /// invariant-culture check for opening.
        /// </summary>
        private void Document_OnSaveUnknownFileName(object sender, string fileName, out bool success)
        {
            success = false;
            // The sender is cast with as, so a sender that is not a vdDocument is passed on as
            // null.
            var vdDoc = sender as vdDocument;
            if (fileName.EndsWith(".dwg", StringComparison.CurrentCultureIgnoreCase))
            {
                success = vdxFcnv.ConversionUtilities.SaveDwg(vdDoc, fileName);
            }
            else if (fileName.EndsWith(".dgn", StringComparison.CurrentCultureIgnoreCase))
            {
                success = vdxFcnv.ConversionUtilities.SaveDwg(vdDoc, fileName);
            }
            else if (fileName.EndsWith(".dxf", StringComparison.CurrentCultureIgnoreCase))
            {
                new vdDXF.vdDXFSAVE();
                success = vdxFcnv.ConversionUtilities.SaveDwg(vdDoc, fileName);
            }
        }

        #endregion 기타 정의
    }
}
