// Stand-ins for VectorDraw's text entities (VectorDraw.Professional.vdFigures: vdText, vdAttrib,
// vdMText): they keep their string, style and placement; their box is estimated as one text height
// per character across, since no font is measured. Own code written from the callers.
using System;
using VectorDraw.Geometry;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Render;

namespace VectorDraw.Professional.vdFigures
{
    public partial class vdText : vdFigure, IvdTextCommon
    {
        public enum TextOrientationFlag { }
        public enum ExtraOverideFlags { }

        public vdText() { }
        public vdText(vdDocument document) { SetUnRegisterDocument(document); setDocumentDefaults(); }

        public string TextString { get; set; } = string.Empty;
        public gPoint InsertionPoint { get; set; } = new gPoint();
        public gPoint AlignmentPoint { get; set; } = new gPoint();
        public vdTextstyle Style { get; set; }
        public double Height { get; set; } = 1.0;
        public double Rotation { get; set; }
        public double WidthFactor { get; set; } = 1.0;
        public double ObliqueAngle { get; set; }
        public bool Bold { get; set; }
        public VdConstHorJust HorJustify { get; set; }
        public VdConstVerJust VerJustify { get; set; } = VdConstVerJust.VdTextVerBaseLine;
        public TextOrientationFlag Flag { get; set; }
        public ExtraOverideFlags ExtraOveride { get; set; }
        public grTextStyleExtra.TextLineFlags TextLine { get; set; }
        public double Thickness { get; set; }
        public Vector ExtrusionVector { get; set; } = new Vector(0, 0, 1);
        public bool AlignToView { get; set; }
        public bool BackGroundMask { get; set; }
        public bool BackgroundMaskBorder { get; set; }
        public vdColor BackGroundMaskBorderColor { get; set; } = new vdColor();
        public VdConstLineWeight BackGroundMaskBorderPenWidth { get; set; }
        public vdColor BackGroundMaskColor { get; set; } = new vdColor();
        public double BackGroundMaskOffset { get; set; }

        /// <summary>The text's box in its own coordinates, before justification and rotation.</summary>
        public Box TextBox => new Box(new gPoint(), new gPoint(TextWidth, Height));

        private double TextWidth => (TextString ?? string.Empty).Length * Height * WidthFactor;

        internal override gPoints GetBoundaryPoints() => TextCorners(InsertionPoint, TextWidth, Height, Rotation, HorJustify, VerJustify);

        /// <summary>The four corners of a text box placed at pt by its justification.</summary>
        internal static gPoints TextCorners(gPoint pt, double width, double height, double rotation, VdConstHorJust hor, VdConstVerJust ver)
        {
            double dx = hor == VdConstHorJust.VdTextHorCenter ? -width / 2 : hor == VdConstHorJust.VdTextHorRight ? -width : 0;
            double dy = ver == VdConstVerJust.VdTextVerCen ? -height / 2 : ver == VdConstVerJust.VdTextVerTop ? -height : 0;
            double cos = Math.Cos(rotation), sin = Math.Sin(rotation);
            var res = new gPoints();
            foreach (var (x, y) in new[] { (dx, dy), (dx + width, dy), (dx + width, dy + height), (dx, dy + height) })
                res.Add(new gPoint(pt.x + x * cos - y * sin, pt.y + x * sin + y * cos, pt.z));
            return res;
        }

        /// <summary>
        /// Height stays as it is, so a scaling matrix moves and turns the text without resizing it.
        /// VectorDraw's vdText scales its height too.
        /// </summary>
        public override void Transformby(Matrix mat)
        {
            var dir = mat.Transform(InsertionPoint + new gPoint(Math.Cos(Rotation), Math.Sin(Rotation), 0));
            InsertionPoint = mat.Transform(InsertionPoint);
            AlignmentPoint = mat.Transform(AlignmentPoint);
            Rotation = Math.Atan2(dir.y - InsertionPoint.y, dir.x - InsertionPoint.x);
            base.Transformby(mat);
        }
    }

    /// <summary>An attribute of a block insert: a text with a tag.</summary>
    public class vdAttrib : vdText
    {
        public vdAttrib() { }

        public string TagString { get; set; }
        public string ValueString { get => TextString; set => TextString = value; }
        public bool InVisibleMode { get; set; }
        public bool IsConstant { get; set; }

        public string GetDisplayString() => InVisibleMode ? string.Empty : ValueString;
    }

    /// <summary>A paragraph text.</summary>
    public class vdMText : vdFigure, IvdTextCommon
    {
        public vdMText() { }

        public string TextString { get; set; } = string.Empty;
        public gPoint InsertionPoint { get; set; } = new gPoint();
        public vdTextstyle Style { get; set; }
        public double Height { get; set; } = 1.0;
        public double Rotation { get; set; }
        public VdConstHorJust HorJustify { get; set; }
        public VdConstVerJust VerJustify { get; set; } = VdConstVerJust.VdTextVerBaseLine;
        public double Thickness { get; set; }
        public Vector ExtrusionVector { get; set; } = new Vector(0, 0, 1);

        private string[] Lines => (TextString ?? string.Empty).Replace("\\P", "\n").Split('\n');

        private double TextWidth { get { double w = 0; foreach (var l in Lines) w = Math.Max(w, l.Length * Height); return w; } }

        public Box TextBox => new Box(new gPoint(), new gPoint(TextWidth, Height * Lines.Length));

        internal override gPoints GetBoundaryPoints() => vdText.TextCorners(InsertionPoint, TextWidth, Height * Lines.Length, Rotation, HorJustify, VerJustify);

        /// <summary>
        /// Only the insertion point follows the matrix here, and Rotation and Height stay as they
        /// were. VectorDraw's vdMText turns and scales with the matrix.
        /// </summary>
        public override void Transformby(Matrix mat)
        {
            InsertionPoint = mat.Transform(InsertionPoint);
            base.Transformby(mat);
        }
    }
}
