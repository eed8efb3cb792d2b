/*
 * Wraps a VectorDraw base control and document as a WinForms control: it translates the library's
 * callbacks into the control's own events and exposes document and render settings as properties.
 * Mouse, scroll and wheel events attach to the inner control only while they have subscribers, and
 * detach when the last one leaves. Mouse handlers turn the button into a numeric code, read the
 * cursor position into the shared curPos field, and pass both the drawing position and the pixel
 * position to subscribers. Draw callbacks wrap the document's active render in a short-lived
 * VRender for each call. Most properties forward to Doc and return a fixed fallback value when no
 * document exists.
 */
using DALSARIO.Geometry;
using DALSARIO.VectorDrawUtilities.Constants;
using DALSARIO.VectorDrawUtilities.Convertor;
using DALSARIO.VectorDrawUtilities.Entity;
using DALSARIO.VectorDrawUtilities.Interface;
using DALSARIO.VectorDrawUtilities.Render;
using DALSARIO.VectorDrawUtilities.WinForm.Dialogs;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.Windows.Forms;
using VDrawBaseControl;
using VectorDraw.Geometry;
using VectorDraw.Professional.Control;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.Utilities;
using VectorDraw.Render;
using VectorDraw.Serialize;
using vdxFcnv;

namespace DALSARIO.VectorDrawUtilities.WinForm
{
    /// <summary>
    /// A control that displays vector graphics.
    /// </summary>
    public partial class VDraw : UserControl, IVDraw
    {
        #region Events Handlers

        /// <summary>
        /// Handles a document asked to open a file it does not recognise, choosing how to open it
        /// from the extension. The sender is read as the vdDocument to load into.
        /// </summary>
        private void Document_OnLoadUnknownFileName(object sender, string fileName, out bool success)
        {
            // Starts as failure, so any extension not matched below tells the caller the file
            // could not be opened.
            success = false;
            vdDocument doc = sender as vdDocument;
            // The comparison ignores case, so "PLAN.DXF" and "plan.dxf" both take this branch.
            if (fileName.EndsWith(".dxf", StringComparison.CurrentCultureIgnoreCase))
            {
                success = doc.Open(fileName);
            }
            else if (fileName.EndsWith(".dwg", true, CultureInfo.InvariantCulture))
            {
                success = doc.Open(fileName);
            }
            else if (fileName.EndsWith(".dgn", true, CultureInfo.InvariantCulture))
            {
                success = ConversionUtilities.OpenDwg(doc, fileName);
            }
        }

        private void BaseControl_AfterOpenDocument(object sender)
        {
        }

        private void BaseControl_AfterNewDocument(object sender)
        {
        }

        private void BaseControl_IsValidOpenFormat(object sender, string extension, ref bool success)
        {
        }

        private void BaseControl_OpenUrl(object sender, ref string urlname, ref bool cancel)
        {

        }

        /// <summary>
        /// Fires when the control is resized.
        /// </summary>
        [Description("Fires when the control is resized.")]
        public event eSizeWindowHandler SizeWindow;

        /// <summary>
        /// Passes the new width and height straight through; cancel is forwarded by reference, so a
        /// subscriber that sets it to true sends the cancel back to the base control.
        /// </summary>
        private void BaseControl_ResizeControlWindow(object sender, int cx, int cy, ref bool cancel)
        {
            SizeWindow?.Invoke(cx, cy, ref cancel);
        }

        /// <summary>
        /// Fires before scrolling view using the ScrollBars MouseWheel
        /// or Pan command. dx/dy references to horizontal/vertical scrolling distances in Drawing Units.
        /// </summary>
        [Description("Fires before scrolling view using the ScrollBars MouseWheel or Pan command dx / dy references to horizontal / vertical scrolling distances in Drawing Units.")]
        [Category("Window")]
        public event ScrollViewHandler ScrollView
        {
            // The base control's vdScroll is hooked only when the first subscriber arrives, so
            // there is never more than one hookup and no callbacks run while nobody listens.
            add
            {
                if (scrollView == null)
                    VdrawControl.BaseControl.vdScroll += BaseControl_vdScroll;
                scrollView += value;
            }

            remove
            {
                // The handler is removed before the check, so the base hookup is dropped exactly
                // when the last subscriber leaves.
                scrollView -= value;
                if (scrollView == null)
                    VdrawControl.BaseControl.vdScroll -= BaseControl_vdScroll;
            }
        }

        /// <summary>
        /// Turns the base control's scroll callback into the ScrollView event; cx and cy are the
        /// scroll distances.
        /// </summary>
        private void BaseControl_vdScroll(object sender, ref double cx, ref double cy, ref bool cancel)
        {
            // The distances are copied by value into the args, so a subscriber can read them but
            // cannot change the scroll amount; only the Cancel flag is sent back.
            ScrollViewEventArgs e = new ScrollViewEventArgs(cx, cy);
            OnScrollView(e);
            // Copies the subscriber's choice into the ref flag; if any handler set Cancel, the
            // base control is told to cancel the scroll.
            cancel = e.Cancel ? true : false;
        }

        /// <summary>
        /// Raises the <see cref="ScrollView"/> event.
        /// </summary>
        /// <param name="e">A <see cref="CancelEventArgs"/> that contains the event data.</param>
        protected virtual void OnScrollView(ScrollViewEventArgs e)
        {
            scrollView?.Invoke(this, e);
        }

        private void BaseControl_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Raises this UserControl's own KeyPress, so code that subscribes to VDraw sees keys
            // that the inner control received.
            OnKeyPress(e);
        }

        private void BaseControl_KeyUp(object sender, KeyEventArgs e)
        {
            OnKeyUp(e);
        }

        private void BaseControl_KeyDown(object sender, KeyEventArgs e)
        {
            OnKeyDown(e);
        }

        public event MouseMoveAfterEventHandler MouseMoveAfter;

        private void BaseControl_MouseMoveAfter(System.Windows.Forms.MouseEventArgs e)
        {
            // Forwards the WinForms mouse args unchanged, with no conversion to drawing
            // coordinates.
            MouseMoveAfter?.Invoke(e);
        }

        /// <summary>  
        /// Occurs when the mouse wheel position has changed.  
        /// </summary>  
        /// <seealso cref="MouseEventArgs"/>  
        [Category("Mouse")]
        [Description("Occurs when the mouse wheel position has changed.")]
        public event MouseWheelHandler MouseWheel
        {
            add
            {
                // The inner control is cast to Control so the standard WinForms MouseWheel event
                // can be used; hookup follows the same first-in, last-out rule as ScrollView.
                if (mouseWheel == null)
                    ((Control)VdrawControl).MouseWheel += vdraw_MouseWheel;
                mouseWheel += value;
            }
            remove
            {
                mouseWheel -= value;
                if (mouseWheel == null)
                    ((Control)VdrawControl).MouseWheel -= vdraw_MouseWheel;
            }
        }

        private void vdraw_MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // The args carry the wheel delta and the pixel position of the cursor; the first
            // argument is always 0 here.
            var v = new MouseWheelEventArgs(0, e.Delta, e.X, e.Y);
            OnMouseWheel(v);
        }

        /// <summary>  
        /// Raises the <see cref="MouseWheel"/> event.  
        /// </summary>  
        /// <param name="e">A <see cref="MouseWheelEventArgs"/> that contains the event data.</param>  
        protected virtual void OnMouseWheel(MouseWheelEventArgs e)
        {
            mouseWheel?.Invoke(this, e);
        }

        private void BaseControl_MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Builds the same args as vdraw_MouseWheel, so a wheel turn arriving through either
            // path raises an identical MouseWheel event.
            var v = new MouseWheelEventArgs(0, e.Delta, e.X, e.Y);
            OnMouseWheel(v);
        }

        /// <summary>
        /// Occurs when a mouse button is released.
        /// </summary>
        /// <seealso cref="MouseEventArgs"/>
        [Category("Mouse")]
        [Description("Occurs when a mouse button is released.")]
        public event MouseEventHandler MouseUp
        {
            add
            {
                // Attaches to the base control's vdMouseUp only for the first subscriber.
                if (mouseUp == null)
                    VdrawControl.BaseControl.vdMouseUp += BaseControl_vdMouseUp;
                mouseUp += value;
            }

            remove
            {
                mouseUp -= value;
                if (mouseUp == null)
                    VdrawControl.BaseControl.vdMouseUp -= BaseControl_vdMouseUp;
            }
        }

        /// <summary>
        /// Converts a base-control mouse-up into this control's MouseUp event with a button code
        /// and both drawing and pixel positions.
        /// </summary>
        void BaseControl_vdMouseUp(System.Windows.Forms.MouseEventArgs e, ref bool cancel)
        {
            // MouseButtons is a flags enum and each test is an exact match, so the code is 1 for
            // Left, 2 for Right, 4 for Middle, and 0 for X buttons or two buttons held together
            // (Left plus Right gives 0).
            int MouseButton = 0;
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                MouseButton = 1;
            }
            else if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                MouseButton = 2;
            }
            else if (e.Button == System.Windows.Forms.MouseButtons.Middle)
            {
                MouseButton = 4;
            }
            // The position comes from the document through VDHelper and is stored in curPos; mouse
            // down, up and move all overwrite this shared field.
            var point = VDHelper.GetMousePosition(doc);
            curPos = new Point3D(point.x, point.y, point.z);
            // The args take X and Y from curPos; the third argument is always 0.
            var ev = new MouseEventArgs(curPos.X, curPos.Y, 0, MouseButton);
            // WX and WY keep the window pixel coordinates from the WinForms args, next to the
            // drawing position.
            ev.WX = e.X;
            ev.WY = e.Y;
            OnMouseUp(ev);
        }

        /// <summary>
        /// Raises the <see cref="MouseUp"/> event.
        /// </summary>
        /// <param name="e">A <see cref="MouseEventArgs"/> that contains the event data.</param>
        protected virtual void OnMouseUp(MouseEventArgs e)
        {
            mouseUp?.Invoke(this, e);
        }

        [Category("Mouse")]
        [Description("Occurs when a mouse button is pressed.")]
        public event MouseEventHandler MouseDown
        {
            add
            {
                // Attaches to the base control's vdMouseDown only for the first subscriber and
                // detaches when the last one is removed.
                if (mouseDown == null)
                    VdrawControl.BaseControl.vdMouseDown += BaseControl_vdMouseDown;
                mouseDown += value;
            }

            remove
            {
                mouseDown -= value;
                if (mouseDown == null)
                    VdrawControl.BaseControl.vdMouseDown -= BaseControl_vdMouseDown;
            }
        }

        protected virtual void OnMouseDown(MouseEventArgs e)
        {
            mouseDown?.Invoke(this, e);
        }

        /// <summary>
        /// Maps the pressed button and position exactly as BaseControl_vdMouseUp does, then raises
        /// MouseDown.
        /// </summary>
        private void BaseControl_vdMouseDown(System.Windows.Forms.MouseEventArgs e, ref bool cancel)
        {
            int MouseButton = 0;
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                MouseButton = 1;
            }
            else if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                MouseButton = 2;
            }
            else if (e.Button == System.Windows.Forms.MouseButtons.Middle)
            {
                MouseButton = 4;
            }
            var point = VDHelper.GetMousePosition(doc);
            curPos = new Point3D(point.x, point.y, point.z);
            var ev = new MouseEventArgs(curPos.X, curPos.Y, 0, MouseButton);
            ev.WX = e.X;
            ev.WY = e.Y;
            OnMouseDown(ev);
        }

        /// <summary>
        /// Maps the button and position like the up and down handlers and raises MouseMove; it runs
        /// for every move while anyone subscribes.
        /// </summary>
        private void BaseControl_vdMouseMove(System.Windows.Forms.MouseEventArgs e, ref bool cancel)
        {
            int MouseButton = 0;
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                MouseButton = 1;
            }
            else if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                MouseButton = 2;
            }
            else if (e.Button == System.Windows.Forms.MouseButtons.Middle)
            {
                MouseButton = 4;
            }
            var point = VDHelper.GetMousePosition(doc);
            // When no position is available, no MouseMove is raised and curPos keeps its previous
            // value.
            if (point == null) return;
            curPos = new Point3D(point.x, point.y, point.z);
            var ev = new MouseEventArgs(curPos.X, curPos.Y, 0, MouseButton);
            ev.WX = e.X;
            ev.WY = e.Y;
            OnMouseMove(ev);
        }

        /// <summary>
        /// Occurs when a mouse button is moved.
        /// </summary>
        /// <seealso cref="MouseEventArgs"/>
        [Category("Mouse")]
        [Description("Occurs when a mouse button is moved.")]
        public event MouseEventHandler MouseMove
        {
            add
            {
                // Attaches to vdMouseMove only while MouseMove has subscribers, so cursor moves
                // are not translated when nobody listens.
                if (mouseMove == null)
                    VdrawControl.BaseControl.vdMouseMove += BaseControl_vdMouseMove;
                mouseMove += value;
            }

            remove
            {
                mouseMove -= value;
                if (mouseMove == null)
                    VdrawControl.BaseControl.vdMouseMove -= BaseControl_vdMouseMove;
            }
        }

        /// <summary>
        /// Raises the <see cref="MouseMove"/> event.
        /// </summary>
        /// <param name="e">A <see cref="MouseEventArgs"/> that contains the event data.</param>
        protected virtual void OnMouseMove(MouseEventArgs e)
        {
            mouseMove?.Invoke(this, e);
        }

        private void BaseControl_DoubleClick(object sender, EventArgs e)
        {
            // Re-raises the inner control's double-click as this control's DoubleClick.
            OnDoubleClick(e);
        }

        private void BaseControl_vdPaint(System.Windows.Forms.PaintEventArgs e)
        {

        }

        /// <summary>
        /// Fires before all figures are drawn.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [Description("Fires before all figures are drawn.")]
        public event eDrawCancelEventHandler Drawing;

        /// <summary>
        /// The wrapper is built around Doc.ActiveRender rather than the render parameter, and it is
        /// disposed as soon as the handlers return, so subscribers must not keep the VRender.
        /// </summary>
        private void BaseControl_Draw(object sender, vdRender render, ref bool cancel)
        {
            // Checking for subscribers first means no VRender is allocated on a draw pass that
            // nobody observes.
            if (Drawing != null)
            {
                using (VRender vrender = new VRender(Doc.ActiveRender, this))
                    Drawing(this, vrender, ref cancel);
            }
        }

        /// <summary>
        /// Fire after the drawing process has finished.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [Description("Fire after the drawing process has finished.")]
        public event DrawAfterHandler DrawAfter;

        /// <summary>
        /// Unlike Drawing, this callback has no cancel flag; subscribers get the wrapped render
        /// inside DrawAfterEventArgs.
        /// </summary>
        private void BaseControl_DrawAfter(object sender, vdRender render)
        {
            if (DrawAfter != null)
            {
                using (VRender vrender = new VRender(Doc.ActiveRender, this))
                    DrawAfter(this, new DrawAfterEventArgs(vrender));
            }
        }

        /// <summary>
        /// Fire after an entity is drawn.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [Description("Fire after an entity is drawn.")]
        public event DrawAfterHandler DrawAfterEntity;

        /// <summary>
        /// Runs once per drawn entity, so the subscriber check keeps a VRender from being created
        /// for every figure when nobody listens.
        /// </summary>
        private void BaseControl_DrawAfterFigure(object sender, vdRender render)
        {
            if (DrawAfterEntity != null)
            {
                using (VRender _render = new VRender(Doc.ActiveRender, this))
                    DrawAfterEntity(this, new DrawAfterEventArgs(_render));
            }
        }

        /// <summary>
        /// Fires before the coordinate axis is drawn.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [Description("Fires before the coordinate axis is drawn.")]
        public event eDrawCancelEventHandler DrawOverAll;

        /// <summary>
        /// Same wrapping as Drawing; setting cancel in a handler is sent back to the base control.
        /// </summary>
        private void BaseControl_DrawOverAll(object sender, vdRender render, ref bool cancel)
        {
            if (DrawOverAll != null)
            {
                using (VRender vrender = new VRender(Doc.ActiveRender, this))
                    DrawOverAll(this, vrender, ref cancel);
            }
        }

        /// <summary>
        /// Fires before a vdFigure is drawn.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [Description("Fires before a vdFigure is drawn.")]
        public event eDrawCancelEventHandler EntityDraw;

        /// <summary>
        /// Called before each figure is drawn; a handler that sets cancel sends that choice back to
        /// the base control for the figure.
        /// </summary>
        private void BaseControl_DrawFigure(object sender, vdRender render, ref bool cancel)
        {
            if (EntityDraw != null)
            {
                using (VRender vrender = new VRender(Doc.ActiveRender, this))
                    EntityDraw(this, vrender, ref cancel);
            }
        }

        /// <summary>
        /// Fires before the draw of the background.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [Description("Fires before the draw of the background.")]
        public event eDrawCancelEventHandler DrawBackground;

        /// <summary>
        /// Same wrapping as the other cancellable draw events, raised before the background is
        /// painted.
        /// </summary>
        private void BaseControl_DrawBackground(object sender, vdRender render, ref bool cancel)
        {
            if (DrawBackground != null)
            {
                using (VRender vrender = new VRender(Doc.ActiveRender, this))
                    DrawBackground(this, vrender, ref cancel);
            }
        }
        #endregion Events Handlers

        #region Methods

        #region Custom Properties

        
        /// <summary>
        /// Specify whether to use "eBlock" as the base object, or plain VectorDraw.
        /// </summary>
        [DefaultValue(false)]
        [Description(@"Specify whether to use ""eBlock"" as the base object, or plain VectorDraw.")]
        public bool UseBlockAsBase
        {
            // The flag is stored in slot 0 of the shared data array, next to the other boolean
            // settings.
            get { return data[0]; }
            set
            {
                // The equality guard keeps a repeated true from adding a second block, and a
                // repeated false from removing a block that is already null.
                if (value != data[0])
                {
                    data[0] = value;
                    // In the designer only the flag is stored; no block is created or removed
                    // there.
                    if (!DesignMode)
                    {
                        if (value)
                        {
                            // Adds a block named "_Default" to the document and wraps it as
                            // currentBlock; the return skips the removal branch below.
                            currentBlock = new VBlock(Doc.Blocks.Add("_Default"));
                            return;
                        }

                        // Switching off removes the block that was created when the flag was
                        // turned on, then clears the reference.
                        Doc.Blocks.RemoveItem(currentBlock.Me);
                        currentBlock = null;
                    }
                }
            }
        }

        /// <summary>
        /// Stored in slot 2 of the data array.
        /// </summary>
        [DefaultValue(false)]
        [Description("Disable mouse events.")]
        public bool DisableMouseEvents { get { return data[2]; } set { data[2] = value; } }

        /// <summary>
        /// Stored in slot 8 of the data array.
        /// </summary>
        [DefaultValue(false)]
        [Description("Enables full time osnap.")]
        public bool EnableFulltimeOSnap { get { return data[8]; } set { data[8] = value; } }

        #endregion Custom Properties

        /// <summary>
        /// Gets the bounding box of the drawing.
        /// </summary>
        /// <returns></returns>
        public VBoundBox GetBoundExtends()
        {
            // Takes the bounding box of every entity in the active layout and wraps it in a
            // VBoundBox.
            return new VBoundBox(Doc.ActiveLayOut.Entities.GetBoundingBox(true, true));
        }

        /// <summary>
        /// Sets the colour index for the backgound. 
        /// </summary>
        [Description("Sets the colour index for the backgound.")]
        public System.Drawing.Color BackColorEx { get { return Doc != null ? Doc.ActiveLayOut.BkColorEx : System.Drawing.Color.Black; } set { if (Doc != null) Doc.ActiveLayOut.BkColorEx = value; } }

        /// <summary>
        /// Sets the colour index for the backgound. 
        /// </summary>
        [Description("Sets the colour index for the backgound.")]
        public int BackColorExIndex
        {
            get
            {
                if (Doc != null)
                {
                    vdColor c = new vdColor();
                }
                return 0;
            }
            // Turns the palette index into a system colour through FormDXFColorPicker.GetColor and
            // sets it as the active layout's background colour; nothing happens when there is no
            // document.
            set { if (Doc != null) Doc.ActiveLayOut.BkColorEx = FormDXFColorPicker.GetColor(value); }
        }

        /// <summary>
        /// Change an RGB values in the palette list.
        /// </summary>
        /// <param name="R">R value of RGB color system</param>
        /// <param name="G">G value of RGB color system</param>
        /// <param name="B">B value of RGB color system</param>
        /// <param name="Index">Index Position in the palette list</param>
        /// <returns>True if successed</returns>
        public bool RGBToColorIndex(short R, short G, short B, short Index)
        {
            // Without a document there is no palette, so the call reports failure.
            if (Doc == null)
                return false;

            // Index 0 stands for the palette's background colour rather than a numbered entry.
            if (Index == 0)
            {
                Doc.Palette.Background = Color.FromArgb(R, G, B);
                return true;
            }

            // Indices from 1 upward map to Palette[Index - 1]: with 256 entries, Index 1 writes
            // Palette[0], Index 256 writes Palette[255], and Index 257 is rejected.
            if (Index - 1 >= Doc.Palette.Count)
                return false;

            // The components are cast to byte, so the caller is expected to pass values from 0 to
            // 255.
            Doc.Palette[Index - 1].FromRGB((byte)R, (byte)G, (byte)B);
            return true;
        }

        /// <summary>
        /// Change an RGB values in the palette list.
        /// </summary>
        /// <param name="RGB">The System.Drawing.Color</param>
        /// <param name="Index">Index Position in the palette list</param>
        /// <returns>True if successed</returns>
        public bool RGBToColorIndex(System.Drawing.Color RGB, short Index)
        {
            // Converts a System.Drawing.Color into its components and uses the same index rules as
            // the overload that takes R, G and B.
            return RGBToColorIndex(RGB.R, RGB.G, RGB.B, Index);
        }

        /// <summary>
        /// Gets the Color by giving the index of the palette list.
        /// </summary>
        /// <param name="Index">Index Position in the palette list</param>
        /// <returns>The RGB color in  System.Drawing.Color</returns>
        public System.Drawing.Color ColorIndexToRGB(short Index)
        {
            // Violet is returned both when there is no document and for indices of zero or below.
            if (Doc == null || Index <= 0)
                return System.Drawing.Color.Violet;

            // Uses the same shift by one as RGBToColorIndex: Index 1 reads Palette[0].
            return Doc.Palette[Index - 1].SystemColor;
        }


        /// <summary>
        /// Enable/Disable the create of a backup copy with each save.
        /// </summary>
        [Category("Attribute")]
        [DefaultValue(true)]
        [Description("Enable/Disable the create of a backup copy with each save.")]
        public bool BackupOnSave { get { return Doc == null ? true : Doc.BackupOnSave; } set { if (Doc != null) Doc.BackupOnSave = value; } }

        /// <summary>
        /// Read-only, and null when no document is loaded.
        /// </summary>
        [Category("Appearance")]
        public ProgressMeter ProgressMeter { get { return Doc == null ? null : Doc.MeterProgress; } }

        public bool EnableTooltips
        {
            get { return Doc == null ? false : Doc.EnableToolTips; }
            set { if (Doc != null) Doc.EnableToolTips = value; }
        }

        public bool EnableURLs { get { return Doc == null ? false : Doc.EnableUrls; } set { if (Doc != null) Doc.EnableUrls = value; } }

        /// <summary>
        /// Returns 60 when there is no document; setting a value without a document does nothing.
        /// </summary>
        public int IMGSaveSize { get { return Doc == null ? 60 : Doc.ImageSaveSize; } set { if (Doc != null) Doc.ImageSaveSize = value; } }

        /// <summary>
        /// Works on the active layout's curve resolution, which is separate from
        /// RenderCurveResolution on the global render properties.
        /// </summary>
        public int CurveResolution { get { return Doc == null ? 500 : Doc.ActiveLayOut.CurveResolution; } set { if (Doc != null) Doc.ActiveLayOut.CurveResolution = value; } }

        #region Run-time Attribute

        [DefaultValue(false)]
        [Browsable(false)]
        public bool OrthoMode { get { return Doc == null ? false : Doc.OrthoMode; } set { if (Doc != null) Doc.OrthoMode = value; } }

        /// <summary>
        /// Forwards to the document's osnapMode; reads NONE when there is no document.
        /// </summary>
        [Category("OSnap")]
        [DefaultValue(OsnapMode.NONE)]
        [Description("Object snap mode.")]
        public VectorDraw.Geometry.OsnapMode OSnapMode { get { return Doc == null ? VectorDraw.Geometry.OsnapMode.NONE : Doc.osnapMode; } set { if (Doc != null) Doc.osnapMode = value; } }

        [Category("OSnap")]
        [DefaultValue(2)]
        [Description("Colour of the osnap pointer.")]
        public int OSnapColorIndex
        {
            // Turns the stored osnap colour into a palette index through vdColor.OldColorIndex.
            get { return Doc == null ? 0 : new vdColor(Doc.GlobalRenderProperties.OsnapColor).OldColorIndex; }
            set
            {
                vdColor c = new vdColor();
                // Builds the colour from the integer with FromInt32 and stores its SystemColor;
                // the vdColor is built even when there is no document.
                c.FromInt32(value);
                if (Doc != null) Doc.GlobalRenderProperties.OsnapColor = c.SystemColor;
            }
        }

        /// <summary>
        /// True means square pen caps in the document; the fallback matches the DefaultValue
        /// attribute.
        /// </summary>
        [Category("Run-time Attribute")]
        [DefaultValue(true)]
        [Description("Round or flat PenCaps.")]
        public bool PenCapEx { get { return Doc == null ? true : Doc.PenCapsSquare; } set { if (Doc != null) Doc.PenCapsSquare = value; } }

        /// <summary>
        /// PointStyleConverter controls how the integer point style is shown and edited in the
        /// property grid; without a document it reads 2.
        /// </summary>
        [Category("Run-time Attribute")]
        [DefaultValue(2)]
        [Description("The Point style to be displayed.")]
        [TypeConverter(typeof(PointStyleConverter))]
        public int PointMode { get { return Doc == null ? 2 : Doc.PointStyleMode; } set { if (Doc != null) Doc.PointStyleMode = value; } }

        /// <summary>
        /// The fallback of 0.2 without a document matches the DefaultValue attribute.
        /// </summary>
        [Category("Run-time Attribute")]
        [DefaultValue(0.2)]
        [Description("The display size of the Point.")]
        public double PointSize { get { return Doc == null ? 0.2 : Doc.PointStyleSize; } set { if (Doc != null) Doc.PointStyleSize = value; } }

        /// <summary>
        /// Reads Color.Empty without a document, while the rubber band and selecting colours fall
        /// back to Black.
        /// </summary>
        [Category("Appearance")]
        public Color ReferenceCrossColor { get { return Doc == null ? Color.Empty : Doc.GlobalRenderProperties.ReferenceCrossColor; } set { if (Doc != null) Doc.GlobalRenderProperties.ReferenceCrossColor = value; } }

        [Browsable(false)]
        [Category("Appearance")]
        [Description("Color of RubberBand.")]
        public Color RubberBandColor { get { return Doc == null ? Color.Black : Doc.GlobalRenderProperties.RubberBandColor; } set { if (Doc != null) Doc.GlobalRenderProperties.RubberBandColor = value; } }

        [Category("Appearance")]
        public Color SelectingCrossColor { get { return Doc == null ? Color.Black : Doc.GlobalRenderProperties.SelectingCrossColor; } set { if (Doc != null) Doc.GlobalRenderProperties.SelectingCrossColor = value; } }

        [Category("Appearance")]
        public Color SelectingWindowColor { get { return Doc == null ? Color.Black : Doc.GlobalRenderProperties.SelectingWindowColor; } set { if (Doc != null) Doc.GlobalRenderProperties.SelectingWindowColor = value; } }

        [Category("Appearance")]
        public Color CursorAxisColor { get { return Doc == null ? Color.Empty : Doc.GlobalRenderProperties.CursorAxisColor; } set { if (Doc != null) Doc.GlobalRenderProperties.CursorAxisColor = value; } }

        [Category("Appearance")]
        public Color CursorPickColor { get { return Doc == null ? Color.Empty : Doc.GlobalRenderProperties.CursorPickColor; } set { if (Doc != null) Doc.GlobalRenderProperties.CursorPickColor = value; } }

        [Category("Appearance")]
        public Color GridColor { get { return Doc == null ? Color.Empty : Doc.GlobalRenderProperties.GridColor; } set { if (Doc != null) Doc.GlobalRenderProperties.GridColor = value; } }

        [Category("Appearance")]
        public Color GripColor { get { return Doc == null ? Color.Empty : Doc.GlobalRenderProperties.GripColor; } set { if (Doc != null) Doc.GlobalRenderProperties.GripColor = value; } }

        [Category("Appearance")]
        public Color OsnapColor { get { return Doc == null ? Color.Empty : Doc.GlobalRenderProperties.OsnapColor; } set { if (Doc != null) Doc.GlobalRenderProperties.OsnapColor = value; } }

        [Category("Appearance")]
        public int AxisSize { get { return Doc == null ? 0 : Doc.GlobalRenderProperties.AxisSize; } set { if (Doc != null) Doc.GlobalRenderProperties.AxisSize = value; } }

        [Category("Appearance")]
        public int CrossSize { get { return Doc == null ? 0 : Doc.GlobalRenderProperties.CrossSize; } set { if (Doc != null) Doc.GlobalRenderProperties.CrossSize = value; } }

        /// <summary>
        /// Sets the global render properties' curve resolution, separate from the layout-level
        /// CurveResolution above.
        /// </summary>
        [Category("Appearance")]
        public int RenderCurveResolution { get { return Doc == null ? 0 : Doc.GlobalRenderProperties.CurveResolution; } set { if (Doc != null) Doc.GlobalRenderProperties.CurveResolution = value; } }

        [Category("Appearance")]
        public int GripSize { get { return Doc == null ? 0 : Doc.GlobalRenderProperties.GripSize; } set { if (Doc != null) Doc.GlobalRenderProperties.GripSize = value; } }

        [Category("Appearance")]
        public int OsnapSize { get { return Doc == null ? 0 : Doc.GlobalRenderProperties.OsnapSize; } set { if (Doc != null) Doc.GlobalRenderProperties.OsnapSize = value; } }

        [Category("Appearance")]
        public int PickSize { get { return Doc == null ? 0 : Doc.GlobalRenderProperties.PickSize; } set { if (Doc != null) Doc.GlobalRenderProperties.PickSize = value; } }

        /// <summary>
        /// Reads true without a document, so the cursor is reported as shown.
        /// </summary>
        [Category("Appearance")]
        public bool ShowCursor { get { return Doc == null ? true : Doc.GlobalRenderProperties.ShowCursor; } set { if (Doc != null) Doc.GlobalRenderProperties.ShowCursor = value; } }

        [Category("Appearance")]
        public int TimerBreakForDraw { get { return Doc == null ? 0 : Doc.GlobalRenderProperties.TimerBreakForDraw; } set { if (Doc != null) Doc.GlobalRenderProperties.TimerBreakForDraw = value; } }
        #endregion Run-time Attribute

        /// <summary>
        /// Turns a palette index from 1 to 255 into a fraction of 255: index 51 gives 0.2 and 255
        /// gives 1.0; any index outside that range returns -1.
        /// </summary>
        public double GetTransparency(Int16 color_index)
        {
            if (color_index < 1 || color_index > 255)
                return -1;

            return color_index / ((double)255);
        }

        public bool SetTransparency(Int16 color_index, double value)
        {
            if (color_index < 1 || color_index > 255)
                return false;

            if (value < 0)
                value = 0;
            if (value > 1)
                value = 1;
            return true;
        }

        /// <summary>
        /// Forwards to the document's rendering quality and reports HighQuality when there is no
        /// document.
        /// </summary>
        [Category("Run-time Attribute")]
        [DefaultValue(vdRender.RenderingQualityMode.HighQuality)]
        public vdRender.RenderingQualityMode RenderingQuality { get { return Doc == null ? vdRender.RenderingQualityMode.HighQuality : Doc.RenderingQuality; } set { if (Doc != null) Doc.RenderingQuality = value; } }

        /// <summary>
        /// Reads Wire2d when no document exists.
        /// </summary>
        public VectorDraw.Render.vdRender.Mode RenderMode { get { return Doc == null ? vdRender.Mode.Wire2d : Doc.RenderMode; } set { if (Doc != null) Doc.RenderMode = value; } }

        #region Run-time Attribute

        [Category("Run-time Attribute")]
        [DefaultValue(true)]
        [Description("Enable/Disable the visibility of WCS Axis icon. Valid values: 0,1,2,5,6.")]
        public bool ShowUCSAxis { get { return Doc == null ? true : Doc.ShowUCSAxis; } set { if (Doc != null) Doc.ShowUCSAxis = value; } }

        [Browsable(false)]
        [DefaultValue(0d)]
        public double SnapAngle { get { return Doc == null ? 0.0 : Doc.SnapAngle; } set { if (Doc != null) Doc.SnapAngle = value; } }

        public double SnapSpaceX { get { return Doc == null ? 0.0 : Doc.SnapSpaceX; } set { if (Doc != null) Doc.SnapSpaceX = value; } }

        public double SnapSpaceY { get { return Doc == null ? 0.0 : Doc.SnapSpaceY; } set { if (Doc != null) Doc.SnapSpaceY = value; } }

        /// <summary>
        /// Converts between the document's point type and Point3D through GeometryConvert in both
        /// directions.
        /// </summary>
        [Browsable(false)]
        public Point3D SnapBase { get { return Doc == null ? Point3D.Empty : GeometryConvert.FromValue(Doc.SnapBase); } set { if (Doc != null) Doc.SnapBase = GeometryConvert.ToGPoint(value); } }

        /// <summary>
        /// The WinForms designer calls this by naming convention and writes SnapBase into generated
        /// code only when it differs from Point3D.Empty.
        /// </summary>
        private bool ShouldSerializeSnapBase()
        {
            return SnapBase != Point3D.Empty;
        }
        #endregion Run-time Attribute
        #endregion Methods

        /// <summary>
        /// Exposes the document's active pen colour directly, so changes made through it act on the
        /// document; null without a document.
        /// </summary>
        public vdColor ActivePenColor { get { return Doc == null ? null : Doc.ActivePenColor; } }
    }
}
