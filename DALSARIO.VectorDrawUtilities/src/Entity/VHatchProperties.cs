namespace DALSARIO.VectorDrawUtilities.Entity
{
    /// <summary>
    /// Exposes a vdHatchProperties through wrapper types. Colour, block and pattern getters build
    /// new wrappers on every read.
    /// </summary>
    public sealed class VHatchProperties
    {
        public VectorDraw.Professional.vdObjects.vdHatchProperties Me { get; }
        /// <summary>
        /// The object is stored without a null check. Every member dereferences Me.
        /// </summary>
        public VHatchProperties(VectorDraw.Professional.vdObjects.vdHatchProperties p) => Me = p;

        /// <summary>
        /// Gets or sets draw boundary
        /// </summary>
        public bool DrawBoundary { get => Me.DrawBoundary; set => Me.DrawBoundary = value; }

        /// <summary>
        /// Gets or sets FillBkColor
        /// </summary>
        public VColor FillBkColor { get => new VColor(Me.FillBkColor); set => Me.FillBkColor = value.Me; }

        /// <summary>
        /// Gets or sets FillColor
        /// </summary>
        public System.Drawing.Color FillColor { get => new VColor(Me.FillColor).ToSystemColor(); set => Me.FillColor.FromSystemColor(value); }

        /// <summary>
        /// Gets or sets how hatch displayed in background or not use VdConstFill.Solid
        /// </summary>
        public VectorDraw.Professional.Constants.VdConstFill FillMode { get => Me.FillMode; set => Me.FillMode = value; }

        /// <summary>
        /// Gets or sets gradient angle
        /// </summary>
        public double GradientAngle { get => Me.gradientAngle; set => Me.gradientAngle = value; }

        /// <summary>
        /// Gets or sets second gradient color
        /// </summary>
        public VColor GradientColor2 { get => new VColor(Me.gradientColor2); set => Me.gradientColor2 = value.Me; }

        /// <summary>
        /// Gets or sets gradient type
        /// </summary>
        public VectorDraw.Render.vdGdiPenStyle.GradientType GradientType { get => Me.gradientTypeProp; set => Me.gradientTypeProp = value; }

        /// <summary>
        /// Gets or sets double angle hatch rotation angle
        /// </summary>
        public double HatchAngle { get => Me.HatchAngle; set => Me.HatchAngle = value; }

        /// <summary>
        /// Gets or sets HatchBlock
        /// </summary>
        public VBlock HatchBlock { get => new VBlock(Me.HatchBlock); set => Me.HatchBlock = value.Me; }

        /// <summary>
        /// Gets or sets HatchImage
        /// </summary>
        public VectorDraw.Professional.vdPrimaries.vdImageDef HatchImage { get => Me.HatchImage; set => Me.HatchImage = value; }

        /// <summary>
        /// Gets or sets HatchPattern
        /// </summary>
        public VHatchPattern HatchPattern { get => new VHatchPattern(Me.HatchPattern); set => Me.HatchPattern = value.Me; }

        /// <summary>
        /// Gets or sets double scale of hatch
        /// </summary>
        public double HatchScale { get => Me.HatchScale; set => Me.HatchScale = value; }

        /// <summary>
        /// Gets or sets <see cref="Solid2DTransparency"/> for 2d Solids and 
        /// set the alpha channel.<see cref="FillColor"/> allows
        /// for image transparency. 255 is opaque while 0 is completly transparent 
        /// </summary>
        public byte Solid2DTransparency { get => Me.Solid2dTransparency; set => Me.Solid2dTransparency = value; }
    }
}
