/*
 * Draws a text label at each point of a point cloud, with the string for each point supplied by a
 * subclass through GetText, and can explode the cloud into separate vdText entities. Draw records
 * the render's pixel size before the base drawing runs. OnDrawItem, given a point's coordinates
 * and index, calls DrawText, which builds a transform from justification offsets, height, oblique
 * angle, width factor and rotation and draws the string with optional background mask, border and
 * under/strike/over lines. Justification offsets and the bold/oblique extra settings are cached in
 * fields, and Update clears both caches so a style change takes effect. Property setters route
 * through the modify events and undo history, while DeSerialize writes fields directly.
 */
using System;
using VectorDraw.Actions;
using VectorDraw.Geometry;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Serialize;
using VectorDraw.Render;

namespace DALSARIO.VectorDrawUtilities.CustomObjects
{
    /// <summary>
    /// Subclasses only supply the text for each point index; layout, drawing, properties,
    /// serialization and explode all live here.
    /// </summary>
    public abstract class TextCloud : vdPointCloud
    {
        /// <summary>
        /// Working transform reset to identity for every text drawn in DrawText; one instance is
        /// shared by all draws rather than allocated per point.
        /// </summary>
        private Matrix m = new Matrix();
        private vdTextstyle mStyle;
        /// <summary>
        /// Text height; DrawText divides it by the pixel size and the font ascent to get the scale
        /// of the text.
        /// </summary>
        private double mHeight = 4.0;
        /// <summary>
        /// Starts true, but every constructor sets ShowPoints to false.
        /// </summary>
        private bool mShowPoints = true;
        private VdConstVerJust mVerJustify = VdConstVerJust.VdTextVerBaseLine;
        private VdConstHorJust mHorJustify = VdConstHorJust.VdTextHorLeft;
        /// <summary>
        /// Cache of the justification offsets; DrawText clears it before each text, and Update
        /// clears it as well.
        /// </summary>
        private Vector offsets;
        /// <summary>
        /// Cache of the bold and oblique settings, filled from Style the first time CreateExtra
        /// runs and kept until Update clears it.
        /// </summary>
        private grTextStyleExtra extra;
        private double mRotation;
        /// <summary>
        /// Zero means unset; the WidthFactor getter then falls back to the style's width factor.
        /// </summary>
        private double mWidthFactor;
        private bool _showText;
        private bool mBackgroundMaskBorder;
        private VdConstLineWeight mBackGroundMaskBorderPenWidth;
        private vdColor mBackGroundMaskBorderColor;
        private bool mBackGroundMask;
        private double mBackGroundMaskOffset;
        private vdColor mBackGroundMaskColor;
        /// <summary>
        /// Pixel size of the render from the last Draw call; DrawText divides by it, so Draw must
        /// have set it before any text is drawn.
        /// </summary>
        private double pixelsize;

        #region (Constructors)
        /// <summary>
        /// Each constructor hides points and shows text by going through the setters, so the modify
        /// events and history are raised for both changes.
        /// </summary>
        public TextCloud()
            : base()
        {
            this.ShowPoints = false;
            this.ShowText = true;
        }

        public TextCloud(vdDocument doc)
            : base(doc)
        {
            this.ShowPoints = false;
            this.ShowText = true;
        }

        /// <summary>
        /// Chains to the document constructor, then assigns the given points directly; the repeated
        /// flag assignments find the values already set and change nothing.
        /// </summary>
        public TextCloud(vdDocument doc, gPoints pts)
            : this(doc)
        {
            this.ShowPoints = false;
            this.ShowText = true;
            this.points = pts;
        }
        #endregion

        #region (Descriptor Properties)

        [System.ComponentModel.TypeConverter(typeof(DoubleAngularConverter))]
        [GlobalizedCategory("TextCloud")]
        [GlobalizedDisplayName("Rotation")]
        [GlobalizedDescription("Get/Set the rotation of the text in radians.")]
        [ScriptSerialize(0.0)]
        [System.ComponentModel.Editor(typeof(VectorDraw.Professional.PropertyList.getAngleUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public double Rotation
        {
            get { return mRotation; }
            set
            {
                // Angles within the angular tolerance count as equal and leave the object
                // untouched; otherwise a false from the before-modify event cancels the change
                // before any history is recorded, the same pattern the other setters follow.
                if (Globals.AreEqualAngle(this.Rotation, value) == false)
                {
                    if (RaiseOnBeforeModify("Rotation", value) == false) return;
                    this.AddHistory("Rotation", value);

                    mRotation = value;

                    RaiseOnAfterModify("Rotation");
                }
            }
        }

        /// <summary>
        /// ShowText and ShowPoints are independent: DrawText and Explode test ShowText, while
        /// OnDrawItem returns ShowPoints and Explode uses it to decide on point entities.
        /// </summary>
        [GlobalizedCategory("Show Text")]
        [GlobalizedDisplayName("Show Text")]
        [GlobalizedDescription("Show Text on Point Cloud or not")]
        [ScriptSerialize(0.0)]
        public bool ShowText
        {
            get { return _showText; }
            set
            {
                if (value != _showText)
                {
                    if (RaiseOnBeforeModify("ShowText", value) == false) return;
                    this.AddHistory("ShowText", value);

                    _showText = value;

                    RaiseOnAfterModify("ShowText");
                }
            }
        }

        [System.ComponentModel.TypeConverter(typeof(TextstyleTypeConverterNoExpand))]
        [GlobalizedCategory("TextCloud")]
        [GlobalizedDisplayName("Style")]
        [GlobalizedDescription("Get/Set the vdTextstyle object of the object.")]
        [ScriptSerialize]
        public vdTextstyle Style
        {
            get { return this.mStyle; }
            set
            {
                // Reference comparison; assigning the style already held does nothing.
                if (this.Style != value)
                {
                    if (RaiseOnBeforeModify("Style", value) == false) return;
                    // A deleted style assigned to an object that is not itself deleted is marked
                    // as not deleted.
                    if ((!this.Deleted) && (value != null))
                        if (value.Deleted) value.Deleted = false;
                    this.AddHistory("Style", value);

                    mStyle = value;
                    // Update clears the cached offsets and bold/oblique extra, which were built
                    // from the previous style.
                    this.Update();

                    RaiseOnAfterModify("Style");
                }
            }
        }

        [GlobalizedCategory("TextCloud")]
        [GlobalizedDisplayName("Height")]
        [GlobalizedDescription("Get/Set the height of the text in device millimeters.")]
        [ScriptSerialize]
        public double Height
        {
            get { return mHeight; }
            set
            {
                if (Globals.AreEqualLength(mHeight, value) == false)
                {
                    if (RaiseOnBeforeModify("Height", value) == false) return;
                    this.AddHistory("Height", value);

                    mHeight = value;

                    RaiseOnAfterModify("Height");
                }
            }
        }

        [GlobalizedCategory("TextCloud")]
        [GlobalizedDisplayName("ShowPoints")]
        [GlobalizedDescription("Get/Set the value indicating if the points are going to be drawn.")]
        public bool ShowPoints
        {
            get { return mShowPoints; }
            set
            {
                if (this.ShowPoints.Equals(value) == false)
                {
                    if (RaiseOnBeforeModify("ShowPoints", value) == false) return;
                    this.AddHistory("ShowPoints", value);

                    mShowPoints = value;
                    RaiseOnAfterModify("ShowPoints");
                }
            }
        }

        [GlobalizedCategory("TextCloud")]
        [GlobalizedDisplayName("VerJustify")]
        [GlobalizedDescription("Get/Set the vertical Justification of the text.")]
        [ScriptSerialize(VdConstVerJust.VdTextVerBaseLine)]
        public VdConstVerJust VerJustify
        {
            get { return mVerJustify; }
            set
            {
                if (this.VerJustify.Equals(value) == false)
                {
                    if (RaiseOnBeforeModify("VerJustify", value) == false) return;
                    this.AddHistory("VerJustify", value);

                    mVerJustify = value;
                    RaiseOnAfterModify("VerJustify");
                }
            }
        }

        [GlobalizedCategory("TextCloud")]
        [GlobalizedDisplayName("HorJustify")]
        [GlobalizedDescription("Get/Set the horizontal justification of the text.")]
        [ScriptSerialize(VdConstHorJust.VdTextHorLeft)]
        public VdConstHorJust HorJustify
        {
            get { return mHorJustify; }
            set
            {
                if (this.HorJustify.Equals(value) == false)
                {
                    if (RaiseOnBeforeModify("HorJustify", value) == false) return;
                    this.AddHistory("HorJustify", value);

                    mHorJustify = value;
                    RaiseOnAfterModify("HorJustify");
                }
            }
        }

        [System.ComponentModel.TypeConverter(typeof(DoubleLinearConverterDecimalDefault))]
        [GlobalizedCategory("TextCloud")]
        [GlobalizedDisplayName("WidthFactor")]
        [GlobalizedDescription("Get/Set a value used to stretch the vdText object by changing it's width.")]
        public double WidthFactor
        {
            get
            {
                // Resolves the effective factor: a stored value near zero defers to the style, and
                // a result still near zero or negative becomes 1. Example: stored 0 with style
                // factor 0.8 gives 0.8; stored 0 with style factor -2 gives 1; stored 1.5 gives
                // 1.5 whatever the style holds.
                double i = mWidthFactor;
                if (Globals.AreEqual(i, 0.0, Globals.DefaultTextSizeEquality) && (this.Style != null))
                    i = this.Style.WidthFactor;

                if (Globals.AreEqual(i, 0.0, Globals.DefaultTextSizeEquality) || (i < 0.0))
                    i = 1.0;

                return i;
            }
            set
            {
                // Compares against the stored field, not the resolved getter value; infinite or
                // NaN values are dropped without raising any event.
                if (Globals.AreEqualScale(mWidthFactor, value) == false)
                {
                    if (double.IsInfinity(value) || double.IsNaN(value)) return;
                    if (RaiseOnBeforeModify("WidthFactor", value) == false) return;
                    this.AddHistory("WidthFactor", value);

                    mWidthFactor = value;

                    RaiseOnAfterModify("WidthFactor");
                }
            }
        }

        [GlobalizedCategory("BackGround")]
        [GlobalizedDisplayName("BackgroundMaskBorder")]
        [GlobalizedDescription("Get/Set a boolean value that represents if the BackgroundMaskBorder color will be used.")]
        [ScriptSerialize(false)]
        public bool BackgroundMaskBorder
        {
            get { return mBackgroundMaskBorder; }
            set
            {
                // There is no equality check here, so every assignment, even of the current value,
                // raises the modify events and adds history.
                if (RaiseOnBeforeModify("BackgroundMaskBorder", value) == false) return;
                this.AddHistory("BackgroundMaskBorder", value);

                mBackgroundMaskBorder = value;

                RaiseOnAfterModify("BackgroundMaskBorder");
            }
        }

        [GlobalizedCategory("BackGround")]
        [GlobalizedDisplayName("BackGroundMaskBorderPenWidth")]
        [GlobalizedDescription("Get/Set the object's backgroundMaskBorder pen width in drawing units.")]
        [ScriptSerialize(VdConstLineWeight.LW_0)]
        public VdConstLineWeight BackGroundMaskBorderPenWidth
        {
            get { return this.mBackGroundMaskBorderPenWidth; }
            set
            {
                if (this.BackGroundMaskBorderPenWidth != value)
                {
                    if (RaiseOnBeforeModify("BackGroundMaskBorderPenWidth", value) == false) return;
                    this.AddHistory("BackGroundMaskBorderPenWidth", value);

                    mBackGroundMaskBorderPenWidth = value;

                    RaiseOnAfterModify("BackGroundMaskBorderPenWidth");
                }
            }
        }

        [GlobalizedCategory("BackGround")]
        [GlobalizedDisplayName("BackGroundMaskBorderColor")]
        [GlobalizedDescription("Get/Set the vdColor that the border of the mtext will be drawn.")]
        [ScriptSerialize("Empty")]
        public vdColor BackGroundMaskBorderColor
        {
            get
            {
                // Created on first read and registered with the current document, so this getter
                // never returns null.
                if (mBackGroundMaskBorderColor == null)
                {
                    mBackGroundMaskBorderColor = new vdColor();
                    mBackGroundMaskBorderColor.SetUnRegisterDocument(this.Document);
                }
                return mBackGroundMaskBorderColor;
            }
            set
            {
                if (RaiseOnBeforeModify("BackGroundMaskBorderColor", value) == false) return;
                this.AddHistory("BackGroundMaskBorderColor", value);
                // The passed color is not kept; its values are copied into this object's own
                // instance, which is created here if needed.
                if (mBackGroundMaskBorderColor == null)
                {
                    mBackGroundMaskBorderColor = new vdColor();
                    mBackGroundMaskBorderColor.SetUnRegisterDocument(this.Document);
                }
                mBackGroundMaskBorderColor.CopyFrom(value);

                RaiseOnAfterModify("BackGroundMaskBorderColor");
            }
        }

        [GlobalizedCategory("BackGround")]
        [GlobalizedDisplayName("BackGroundMask")]
        [GlobalizedDescription("Get/Set a boolean value that represents if the backgroundmask color will be used.")]
        [ScriptSerialize(false)]
        public bool BackGroundMask
        {
            get { return mBackGroundMask; }
            set
            {
                if (mBackGroundMask != value)
                {
                    if (RaiseOnBeforeModify("BackGroundMask", value) == false) return;
                    this.AddHistory("BackGroundMask", value);

                    mBackGroundMask = value;

                    RaiseOnAfterModify("BackGroundMask");
                }
            }
        }

        [System.ComponentModel.TypeConverter(typeof(DoubleLinearConverter))]
        [GlobalizedCategory("BackGround")]
        [GlobalizedDisplayName("BackGroundMaskOffset")]
        [GlobalizedDescription("Get/Set the object's backgroundMask offset.")]
        [System.ComponentModel.Editor(typeof(VectorDraw.Professional.PropertyList.getDistUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [ScriptSerialize(0.0)]
        public double BackGroundMaskOffset
        {
            get { return mBackGroundMaskOffset; }
            set
            {
                if (Globals.AreEqualLength(this.BackGroundMaskOffset, value) == false)
                {
                    if (RaiseOnBeforeModify("BackGroundMaskOffset", value) == false) return;
                    this.AddHistory("BackGroundMaskOffset", value);

                    mBackGroundMaskOffset = value;

                    RaiseOnAfterModify("BackGroundMaskOffset");
                }
            }
        }

        [GlobalizedCategory("BackGround")]
        [GlobalizedDisplayName("BackGroundMaskColor")]
        [GlobalizedDescription("Get/Set the vdColor that will fill the box of the mtext.")]
        [ScriptSerialize("Empty")]
        public vdColor BackGroundMaskColor
        {
            get
            {
                if (mBackGroundMaskColor == null)
                {
                    mBackGroundMaskColor = new vdColor();
                    mBackGroundMaskColor.SetUnRegisterDocument(this.Document);
                }
                return mBackGroundMaskColor;
            }
            set
            {
                if (RaiseOnBeforeModify("BackGroundMaskColor", value) == false) return;
                this.AddHistory("BackGroundMaskColor", value);
                if (mBackGroundMaskColor == null)
                {
                    mBackGroundMaskColor = new vdColor();
                    mBackGroundMaskColor.SetUnRegisterDocument(this.Document);
                }
                mBackGroundMaskColor.CopyFrom(value);

                RaiseOnAfterModify("BackGroundMaskColor");
            }
        }
        #endregion

        #region (public,protected, vdBaseObject Overriden members)
        public override void MatchProperties(vdPrimary _from, vdDocument thisdocument)
        {
            // Copying from itself returns at once; a source that is not a TextCloud gets only the
            // base properties.
            if (this == _from) return;
            base.MatchProperties(_from, thisdocument);
            TextCloud cloud = _from as TextCloud;

            if (cloud == null) return;
            // When this object has a document that differs from the source's, the source style is
            // inserted as a copy into this document's style table; otherwise the source's style is
            // shared as is, and a null source style leaves the current one unchanged.
            if ((this.Document != null) && (this.Document != cloud.Document))
                this.Style = this.Document.TextStyles.InsertCopyOf(cloud.Style);
            else if (cloud.Style != null)
                this.Style = cloud.Style;

            // Each value goes through the public setter, so events and history fire; WidthFactor
            // copies the source's resolved factor, not a stored zero.
            this.Rotation = cloud.Rotation;
            this.WidthFactor = cloud.WidthFactor;
            this.HorJustify = cloud.HorJustify;
            this.VerJustify = cloud.VerJustify;
            this.ShowPoints = cloud.ShowPoints;
            this.ShowText = cloud.ShowText;
            this.Height = cloud.Height;

            this.BackgroundMaskBorder = cloud.BackgroundMaskBorder;
            this.BackGroundMaskBorderPenWidth = cloud.BackGroundMaskBorderPenWidth;
            this.BackGroundMaskBorderColor = cloud.BackGroundMaskBorderColor;
            this.BackGroundMask = cloud.BackGroundMask;
            this.BackGroundMaskOffset = cloud.BackGroundMaskOffset;
            this.BackGroundMaskColor = cloud.BackGroundMaskColor;
        }

        /// <summary>
        /// Supplies the string for the point at the given index; DrawText calls it for each drawn
        /// point and Explode for indices 0 to Count - 1.
        /// </summary>
        protected abstract string GetText(int index);

        public override bool OnDrawItem(vdRender render, double x, double y, double z,
            byte red, byte green, byte blue, bool usecolor, int half_pointsize, int index)
        {
            // During selection rendering no text is drawn and true is returned; otherwise the text
            // is drawn and the ShowPoints flag is returned to the caller.
            if (render.ActiveRender is RenderSelect)
                return true;

            DrawText(render, x, y, z, red, green, blue, usecolor, half_pointsize, index);
            return mShowPoints;
        }

        //Justify the text
        private Vector JustificationOffsets(grTextStyle style, Box TextBox)
        {
            // Returns the cached vector when set; DrawText clears the cache first, so during
            // drawing the offsets are recomputed for each text.
            if (this.offsets != null)
                return this.offsets;

            double left = 0;
            double topLeft = 0;
            double w = 0;
            topLeft = style.TopLeftOffsetY;
            // An empty box leaves left and width at 0, so horizontal justification then yields 0.
            if (TextBox.IsEmpty == false)
            {
                left = TextBox.Left;
                w = TextBox.Width;
            }

            double y = 0.0;
            double x = 0.0;
            // Vertical offset starts from the style's top-left offset: baseline adds the ascent,
            // bottom adds ascent plus descent, center adds half the ascent and top adds nothing;
            // any other value leaves 0.
            switch (this.VerJustify)
            {
                case VdConstVerJust.VdTextVerBaseLine: y = topLeft + style.Ascent; break;
                case VdConstVerJust.VdTextVerBottom: y = topLeft + style.Ascent + style.Descent; break;
                case VdConstVerJust.VdTextVerCen: y = topLeft + style.Ascent / 2; break;
                case VdConstVerJust.VdTextVerTop: y = topLeft; break;
            }
            // Aligned and Fit are treated as left. Example: a box with Left 1 and Width 10 gives x
            // = -1 for left, -11 for right and -6 for center.
            switch (this.HorJustify)
            {
                case VdConstHorJust.VdTextHorLeft:
                case VdConstHorJust.VdTextHorAligned:
                case VdConstHorJust.VdTextHorFit: x = -left; break;
                case VdConstHorJust.VdTextHorRight: x = -left - w; break;
                case VdConstHorJust.VdTextHorCenter: x = -left - w / 2; break;
            }
            return new Vector(x, y, 0.0);
        }

        private grTextStyleExtra CreateExtra()
        {
            // Returns the cached instance; the style's oblique angle and bold flag are read only
            // when a new instance is built, so a later style change needs Update to be seen.
            // Requires Style to be non-null, which DrawText checks before calling.
            if (this.extra != null)
                return this.extra;
            else
                this.extra = new grTextStyleExtra();

            this.extra.ObliquingAngle = this.Style.ObliqueAngle;
            this.extra.Bold = this.Style.Bold;
            return this.extra;
        }

        public override vdRender.DrawStatus Draw(vdRender render)
        {
            // Stored before the base drawing so DrawText scales by this render's pixel size.
            this.pixelsize = render.PixelSize;

            return base.Draw(render);
        }

        private void DrawText(vdRender render, double x, double y, double z, 
            byte red, byte green, byte blue, bool usecolor, int half_pointsize, int index)
        {
            // Nothing is drawn without a style or when text is hidden; the shared matrix is reset
            // because it still holds the previous text's transform.
            if (!this.ShowText || this.Style == null) return;
            m.IdentityMatrix();

            string text = GetText(index);
            grTextStyle style = this.Style.GrTextStyle;
            // Text box in the style's own units, computed per string; it feeds the justification
            // offsets and the mask, border and line extents.
            Box txtBox = style.GetBaseTextBox(text, null);
            this.offsets = null;
            this.offsets = this.JustificationOffsets(style, txtBox);
            double XX = this.offsets.x;
            double YY = this.offsets.y;

            //Scaling
            double sy = this.mHeight / this.pixelsize / style.Ascent;
            m.ScaleMatrix(sy, -sy, 1.0);
            m.TranslateMatrix(XX * sy, -YY * sy, 0.0);
            // Steps are appended in this order: oblique shear from the style's angle in degrees,
            // width stretch, rotation by the negated Rotation, then translation to the point;
            // reordering them changes how stretch, shear and rotation combine.
            m.Shear(-Globals.DegreesToRadians(this.Style.ObliqueAngle), 0.0);
            double sx = this.WidthFactor;
            if (Globals.AreEqual(sx, 0.0, Globals.DefaultTextSizeEquality))
                sx = 1.0;
            m.ScaleMatrix(sx, 1.0, 1.0);

            m.RotateZMatrix(-this.Rotation);
            m.TranslateMatrix(x, y, z);


            // Everything up to PopMatrix, including the mask, border and decoration lines, is
            // drawn in the text's own coordinates under this matrix.
            render.PushMatrix(m);
            render.DrawString(this, style, CreateExtra(), text, txtBox);

            // Fill behind the text, with the box widened via AddWidth by the mask offset converted
            // to text units: offset 1 with ascent 1 and Height 4 adds 0.25.
            if ((this.BackGroundMask) && (this.BackGroundMaskColor != null))
            {
                vdGdiPenStyle pstyle = new vdGdiPenStyle(render);
                this.BackGroundMaskColor.CopyToPenStyle(pstyle);

                Box abox = new Box(txtBox);
                abox.AddWidth(this.BackGroundMaskOffset * style.Ascent / this.Height);

                render.PushPenstyle(pstyle);
                // The element flag is saved and restored so the OpenGL wire flag set for
                // solid-fill font outlines applies only to this box.
                FLAG_ELEMENT_EX old = render.ElementFlagEx;

                if ((render.GlobalProperties.OpenglUseFontOutLines & dbGlobalProperties.OpenglFontOutlinesMode.SolidFill) != 0)
                    render.ElementFlagEx |= FLAG_ELEMENT_EX.ELEMENT_EX_OPENGL_USEWIRE;

                render.DrawSolidBoundBox(this, abox);
                render.ElementFlagEx = old;
                render.PopPenstyle();
            }

            if ((this.BackgroundMaskBorder) && (this.BackGroundMaskBorderColor != null))
            {
                vdGdiPenStyle pstyle = new vdGdiPenStyle(render);
                this.BackGroundMaskBorderColor.CopyToPenStyle(pstyle);

                Box abox = new Box(txtBox);
                abox.AddWidth(this.BackGroundMaskOffset * style.Ascent / this.Height);

                // Same box and offset as the mask; the pen width comes from the numeric value of
                // the line-weight enum.
                pstyle.SetLwWidth((double)this.BackGroundMaskBorderPenWidth, null);

                render.PushPenstyle(pstyle);
                FLAG_ELEMENT_EX old = render.ElementFlagEx;

                if ((render.GlobalProperties.OpenglUseFontOutLines & dbGlobalProperties.OpenglFontOutlinesMode.SolidFill) != 0)
                    render.ElementFlagEx |= FLAG_ELEMENT_EX.ELEMENT_EX_OPENGL_USEWIRE;

                render.DrawBoundBox(this, abox);
                render.ElementFlagEx = old;
                render.PopPenstyle();
            }

            // Underline is drawn at y = -1.2 × ascent - TopLeftOffsetY, overline at 0.2 × ascent -
            // TopLeftOffsetY, and the strike-out at the vertical middle of the text box; each
            // spans the box from left to right.
            if (this.Style.IsUnderLine)
                render.DrawLine(this, new gPoint(txtBox.Left, -(style.Ascent * 0.2) - style.Ascent - style.TopLeftOffsetY), new gPoint(txtBox.Right, -(style.Ascent * 0.2) - style.Ascent - style.TopLeftOffsetY));
            if (this.Style.IsStrikeOut)
                render.DrawLine(this, new gPoint(txtBox.Left, (txtBox.Top + txtBox.Bottom) / 2), new gPoint(txtBox.Right, (txtBox.Top + txtBox.Bottom) / 2));
            if (this.Style.IsOverLine)
                render.DrawLine(this, new gPoint(txtBox.Left, (style.Ascent * 1.2) - style.Ascent - style.TopLeftOffsetY), new gPoint(txtBox.Right, (style.Ascent * 1.2) - style.Ascent - style.TopLeftOffsetY));
            // Balances the PushMatrix above; an early return between the two would leave the
            // matrix pushed.
            render.PopMatrix();
        }

        protected override void OnDocumentSelected(vdDocument document)
        {
            base.OnDocumentSelected(document);
            // Re-registers the two mask colors with the new document; reading them creates them
            // first if they were still null.
            this.BackGroundMaskBorderColor.SetUnRegisterDocument(document);
            this.BackGroundMaskColor.SetUnRegisterDocument(document);
        }

        public override void Transformby(Matrix mat)
        {
            base.Transformby(mat);
            // Example: x scale 2 and y scale 1 leave Height alone and double WidthFactor; a
            // uniform scale of 3 triples Height and leaves WidthFactor unchanged since x/y is 1.
            Vector sc = mat.Properties.Scales;

            if (!Globals.AreEqual(sc.y, 1, Globals.DefaultTextSizeEquality))
                this.Height = this.Height * Math.Abs(sc.y);

            if (!Globals.AreEqual(sc.y, 1, Globals.DefaultTextSizeEquality) || !Globals.AreEqual(sc.x, 1, Globals.DefaultTextSizeEquality))
                this.WidthFactor = this.WidthFactor * Math.Abs(sc.x / sc.y);

            // Written to the field directly, so this change raises no modify event and records no
            // history, unlike Height and WidthFactor above.
            this.mBackGroundMaskOffset = this.mBackGroundMaskOffset * Math.Abs(sc.y);
        }
        #endregion

        #region (Serialization, DeSerialization, Explode etc members)
        public override void Serialize(Serializer serializer)
        {
            // Values are written through the getters, so WidthFactor is saved as resolved from the
            // style and both mask colors are created if absent.
            base.Serialize(serializer);

            serializer.Serialize(this.Style, "Style");
            serializer.Serialize(this.Height, "Height");
            serializer.Serialize(this.ShowPoints, "ShowPoints");

            serializer.Serialize(this.VerJustify, "VerJustify");
            serializer.Serialize(this.HorJustify, "HorJustify");
            serializer.Serialize(this.Rotation, "Rotation");
            serializer.Serialize(this.WidthFactor, "WidthFactor");

            serializer.Serialize(this.ShowText, "ShowText");

            serializer.Serialize(this.BackgroundMaskBorder, "BackgroundMaskBorder");
            serializer.Serialize(this.BackGroundMaskBorderPenWidth, "BackGroundMaskBorderPenWidth");
            serializer.Serialize(this.BackGroundMaskBorderColor, "BackGroundMaskBorderColor");
            serializer.Serialize(this.BackGroundMask, "BackGroundMask");
            serializer.Serialize(this.BackGroundMaskOffset, "BackGroundMaskOffset");
            serializer.Serialize(this.BackGroundMaskColor, "BackGroundMaskColor");
        }

        public override bool DeSerialize(DeSerializer deserializer, string fieldname, object value)
        {
            // The base class gets the first chance at each field; fields here are set directly,
            // bypassing the setters' events, history and Update, and unknown names return false.
            if (base.DeSerialize(deserializer, fieldname, value)) return true;

            if (fieldname == "Style")
                this.mStyle = (vdTextstyle)value;
            else if (fieldname == "Height")
                this.mHeight = (double)value;
            else if (fieldname == "ShowPoints")
                this.mShowPoints = (bool)value;
            else if (fieldname == "VerJustify")
                this.mVerJustify = (VdConstVerJust)value;
            else if (fieldname == "HorJustify")
                this.mHorJustify = (VdConstHorJust)value;
            else if (fieldname == "WidthFactor")
                this.mWidthFactor = (double)value;

            else if (fieldname == "Rotation")
                this.mRotation = (double)value;

            else if (fieldname == "ShowText")
                _showText = (bool)value;

            else if (fieldname == "BackgroundMaskBorder")
                mBackgroundMaskBorder = (bool)value;
            else if (fieldname == "BackGroundMaskBorderPenWidth")
                mBackGroundMaskBorderPenWidth = (VdConstLineWeight)value;
            else if (fieldname == "BackGroundMaskBorderColor")
                mBackGroundMaskBorderColor = (vdColor)value;
            else if (fieldname == "BackGroundMask")
                mBackGroundMask = (bool)value;
            else if (fieldname == "BackGroundMaskOffset")
                mBackGroundMaskOffset = (double)value;
            else if (fieldname == "BackGroundMaskColor")
                mBackGroundMaskColor = (vdColor)value;
            else
                return false;

            return true;
        }

        public override vdEntities Explode()
        {
            vdEntities ret = new vdEntities();
            ret.SetUnRegisterDocument(this.Document);
            // Match-properties mode is pushed and undo disabled while the new entities are built;
            // both are popped at the end under the same non-null document condition.
            if (this.Document != null)
            {
                this.Document.PushMatchXproperties(vdDocument.MatchXpropertiesFlag.ONMOVE);
                this.Document.UndoHistory.PushEnable(false);
            }
            if (this.ShowPoints)
            {
                // Point entities from the base explode come first, followed by one vdText per
                // point in index order.
                foreach (vdFigure aentity in base.Explode())
                    ret.AddItem(aentity);
            }
            if (this.ShowText)
            {
                for (int i = 0; i < this.Count; i++)
                {
                    double x_cordinate = 0;
                    double y_cordinate = 0;
                    double z_cordinate = 0;
                    // Each vdText takes its insertion point and string from the same index and its
                    // general properties from this cloud via MatchProperties.
                    this.GetPointAt(i, ref x_cordinate, ref y_cordinate, ref z_cordinate);
                    vdText txt = new vdText(Document);
                    txt.TextString = GetText(i);
                    txt.InsertionPoint = new gPoint(x_cordinate, y_cordinate, z_cordinate);
                    txt.MatchProperties(this, Document);
                    txt.AlignToView = true;
                    txt.Style = this.Style;
                    txt.HorJustify = this.HorJustify;
                    txt.VerJustify = this.VerJustify;
                    // The ECS transform is applied before Height, WidthFactor and Rotation are
                    // assigned, so those three end up with this cloud's values rather than
                    // transformed ones.
                    txt.Transformby(this.ECSMatrix);
                    
                    txt.Height = this.mHeight;
                    txt.WidthFactor = this.WidthFactor;
                    txt.Rotation = this.Rotation;

                    txt.BackGroundMask = this.BackGroundMask;
                    txt.BackgroundMaskBorder = this.BackgroundMaskBorder;
                    txt.BackGroundMaskBorderColor = this.BackGroundMaskBorderColor;
                    txt.BackGroundMaskBorderPenWidth = this.BackGroundMaskBorderPenWidth;
                    txt.BackGroundMaskColor = this.BackGroundMaskColor;
                    txt.BackGroundMaskOffset = this.BackGroundMaskOffset;

                    ret.AddItem(txt);
                }
            }
            if (this.Document != null)
            {
                this.Document.PopMatchXproperties();
                this.Document.UndoHistory.PopEnable();
            }
            return ret;
        }

        public override string ToString()
        {
            // Example: a subclass named LabelCloud holding 3 points gives "LabelCloud (3 texts)".
            return (this.GetType().Name + " (" + this.Count.ToString() + " texts)");
        }
        #endregion

        #region vdMember Overriden memebers
        public override void Update()
        {
            // Clears both caches after the base update so the offsets and the bold/oblique extra
            // are rebuilt from the current style on the next draw.
            base.Update();

            this.offsets = null;
            this.extra = null;
        }

        #endregion

    }

}
