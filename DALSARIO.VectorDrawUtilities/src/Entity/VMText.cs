/*
 * Wraps a VectorDraw multiline text figure, held as the base geometry's primary object, and
 * exposes its text, style, alignment, size and placement in this library's own point and enum
 * types. Me casts primary with "as" on every access, so nothing is cached here and every property
 * reads and writes straight through to the figure. If primary is not a vdMText, Me is null and any
 * accessor throws. Points and vectors pass through GeometryConvert in both directions.
 */
using System;

namespace DALSARIO.VectorDrawUtilities.Entity
{
    /// <summary>
    /// Text
    /// </summary>
    public class VMText : VGeometry
    {

        // internal MText object
        public VectorDraw.Professional.vdFigures.vdMText Me { get { return primary as VectorDraw.Professional.vdFigures.vdMText; } }

        /// <summary>
        /// the insertion point of the text
        /// </summary>
        public override DALSARIO.Geometry.Point3D Center
        {
            get => VectorDrawUtilities.Convertor.GeometryConvert.FromValue(Me.InsertionPoint);
            set => Me.InsertionPoint = VectorDrawUtilities.Convertor.GeometryConvert.ToGPoint(value);
        }


        /// <summary>
        /// Constructor
        /// </summary>
        public VMText(VectorDraw.Professional.vdFigures.vdMText m)
            : base(m)
        {

        }

        // contents of text, including letters and special letters
        public string Text { get { return Me.TextString; } set { Me.TextString = value; } }

        // TextStyle's name
        public string StyleName
        {
            // This returns the name stored on the style. After the setter has looked a style up
            // with underscores, a read can differ from the string that was assigned.
            get { return Me.Style.Name; }
            set
            {
                // Spaces are replaced by underscores before the lookup, so "My Style" is searched
                // as "My_Style". A null value throws on Replace. Whatever FindName returns is
                // assigned with no check here.
                Me.Style = Me.Document.TextStyles.FindName(value.Replace(" ", "_"));
            }
        }

        // description of the TextStyle
        public VectorDraw.Professional.vdPrimaries.vdTextstyle Style { get { return Me.Style; } }

        // rotation

        public double Rotation { get { return Me.Rotation; } set { Me.Rotation = value; } }

        // height

        public double Height { get { return Me.Height; } set { Me.Height = value; } }

        // vertical alignment
        public DALSARIO.VectorDrawUtilities.Constants.TextVerticalJustificationFlag VerticalJustify
        {
            // Both accessors cast by underlying numeric value without validation, so the two enums
            // must keep matching values.
            get { return (DALSARIO.VectorDrawUtilities.Constants.TextVerticalJustificationFlag)Me.VerJustify; }
            set { Me.VerJustify = (VectorDraw.Professional.Constants.VdConstVerJust)value; }
        }

        // horizontal alignment
        public DALSARIO.VectorDrawUtilities.Constants.TextHorizontalJustificationFlag HorizontalJustify
        {
            get { return (DALSARIO.VectorDrawUtilities.Constants.TextHorizontalJustificationFlag)Me.HorJustify; }
            set { Me.HorJustify = (VectorDraw.Professional.Constants.VdConstHorJust)value; }
        }

        // the box bond of text
        public VectorDraw.Geometry.Box TextBox { get { return Me.TextBox; } }

        // thickness of the text
        public double Thickness { get { return Me.Thickness; } set { Me.Thickness = value; } }

        // extruded dimention
        public DALSARIO.Geometry.Point3D Extrusion { get => VectorDrawUtilities.Convertor.GeometryConvert.FromValue(Me.ExtrusionVector); set => Me.ExtrusionVector = VectorDrawUtilities.Convertor.GeometryConvert.ToVector(value); }


        /// <summary>
        /// Get the text's bound box
        /// </summary>
        /// <returns></returns>
        public VTextBound GetTextBox()
        {
            // Corners run lower-left, lower-right, upper-right, upper-left. They are packed as x,
            // y, z triples with z fixed at 0, which gives 4 × 3 = 12 doubles.
            return new VTextBound(new double[12] {
         Me.BoundingBox.Left,
         Me.BoundingBox.Bottom,
         0,
         Me.BoundingBox.Right,
         Me.BoundingBox.Bottom,
         0,
         Me.BoundingBox.Right,
         Me.BoundingBox.Top,
         0,
         Me.BoundingBox.Left,
         Me.BoundingBox.Top,
         0 });
        }
    }
}
