using VectorDraw.Professional.vdFigures;
using VectorDraw.Geometry;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Render;

namespace DALSARIO.VectorDrawUtilities.Entity
{
    /// <summary>
    /// Image entity wrapper. Me casts the base primary, so it is null if the primary is not a
    /// vdImage.
    /// </summary>
    public sealed class VImage : VRectangle
    {
        public vdImage Me => primary as vdImage;
        public VImage(vdImage m) : base(m) { }

        /// <summary>
        /// Gets or sets clipping boundary points.
        /// </summary>
        public gPoints ClipBoundary { get { return Me.ClipBoundary; } set { Me.ClipBoundary = value; } }

        /// <summary>
        /// Gets or sets visual styles.
        /// default is image frame and image are not visible
        /// VdConstImg_Enum.Visible | VdConstImg_Enum.Frame |
        /// VdConstImg_Enum.Ratio | VdConstImg_Enum.Transparency;
        /// </summary>
        public VdConstImg Display { get { return Me.Display; } set { Me.Display = value; } }

        /// <summary>
        /// Gets or sets definition of image.
        /// </summary>
        public vdImageDef ImageDefinition { get { return Me.ImageDefinition; } set { Me.ImageDefinition = value; } }

        /// <summary>
        /// Gets or sets scale of image.
        /// </summary>
        public double ImageScale { get { return Me.ImageScale; } set { Me.ImageScale = value; } }
    }
}
