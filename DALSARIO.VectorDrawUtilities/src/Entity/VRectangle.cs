/*
 * Wraps a vdRect rectangle so callers work with Point3D and System.Drawing.Color instead of the
 * library's own types, and forwards hatch, fill and size members to the wrapped figure reached
 * through Me. Hatch members read HatchProperties on each call. The pattern and solid-fill
 * transparency members always throw NotSupportedException. ToPolyline hands back the rectangle's
 * polyline form wrapped as a VPolyline.
 */
using DALSARIO.Geometry;
using DALSARIO.VectorDrawUtilities.Constants;
using DALSARIO.VectorDrawUtilities.Convertor;
using DALSARIO.VectorDrawUtilities.Interface;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using vdPolyline = VectorDraw.Professional.vdFigures.vdPolyline;

namespace DALSARIO.VectorDrawUtilities.Entity
{
    public class VRectangle : VCurve, IEntityFill
    {
        /// <summary>
        /// Me casts the stored primary with as, so it gives null if the primary is not a vdRect.
        /// </summary>
        public vdRect Me { get { return primary as vdRect; } }
        /// <summary>
        /// Center is the rectangle's InsertionPoint, converted to and from Point3D on each access.
        /// </summary>
        public override Point3D Center { get { return Me.InsertionPoint.FromValue(); } set { Me.InsertionPoint = value.ToGPoint(); } }
        public VRectangle(vdRect m) : base(m) { }
        
        /// <summary>
        /// These members go straight to HatchProperties with no null test, so the rectangle must
        /// have hatch properties before they are read or set.
        /// </summary>
        public double HatchScale { get { return Me.HatchProperties.HatchScale; } set { Me.HatchProperties.HatchScale = value; } }
        
        public VHatchPattern GetHatchPattern() { throw new System.NotSupportedException(); }
        public void SetHatchPattern(VHatchPattern pattern) { throw new System.NotSupportedException(); }
        public int SolidFillTransparency { get { throw new System.NotSupportedException(); } set { throw new System.NotSupportedException(); } }

        public double HatchAngle { get { return Me.HatchProperties.HatchAngle; } set { Me.HatchProperties.HatchAngle = value; } }
        /// <summary>
        /// Like VPolyline, this looks the name up in the document's blocks and assigns HatchBlock
        /// directly.
        /// </summary>
        public string HatchBlock { get { return Me.HatchProperties.HatchBlock.Name; } set { Me.HatchProperties.HatchBlock = Me.Document.Blocks.FindName(value); } }

        public VHatchProperties HatchProperties { get { return new VHatchProperties(Me.HatchProperties); } }
        /// <summary>
        /// With no HatchProperties, FillColor gives a new vdColor and BackColor a new white one. A
        /// color set through FillSystemColor or BackSystemColor then lands on that new object and
        /// is not kept on the rectangle.
        /// </summary>
        internal vdColor FillColor { get { return (Me.HatchProperties != null) ? Me.HatchProperties.FillColor : new vdColor(); } }
        internal vdColor BackColor { get { return (Me.HatchProperties == null) ? new vdColor(System.Drawing.Color.White) : Me.HatchProperties.FillBkColor; } }
        public System.Drawing.Color BackSystemColor { get { return BackColor.SystemColor; } set { BackColor.FromSystemColor(value); } }
        public System.Drawing.Color FillSystemColor { get { return FillColor.SystemColor; } set { FillColor.FromSystemColor(value); } }
        public FillModeConstant FillMode { get { return (FillModeConstant)Me.HatchProperties.FillMode; } set { Me.HatchProperties.FillMode = (VectorDraw.Professional.Constants.VdConstFill)value; } }

        public virtual double Rotation { get { return Me.Rotation; } set { Me.Rotation = value; } }
        public virtual double Height { get { return Me.Height; } set { Me.Height = value; } }
        public virtual double Width { get { return Me.Width; } set { Me.Width = value; } }

        public VPolyline ToPolyline() { return new VPolyline(Me.AsPolyline()); }
    }
}
