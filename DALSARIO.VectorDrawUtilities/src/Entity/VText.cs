/*
 * VTextBound keeps four 3D corner points in one flat twelve-double array, three values per point.
 * VText wraps a vdText entity and maps its properties to Point3D and to local flag enums. The two
 * meet in GetTextBox, which fills a VTextBound from the text's bounding box. Reads and writes go
 * straight to the underlying vdText through Me on each access.
 */
using DALSARIO.Geometry;
using DALSARIO.VectorDrawUtilities.Constants;
using DALSARIO.VectorDrawUtilities.Convertor;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Render;

namespace DALSARIO.VectorDrawUtilities.Entity
{
	public struct VTextBound
	{
		/// <summary>
		/// Point1 through Point4 read and write offsets 0, 3, 6 and 9 as X, Y and Z. A default
		/// VTextBound leaves this null, and the Point properties then have no array to use.
		/// </summary>
		private double[] edgepts;

		/// <summary>
		/// Copies at most twelve values, and any missing ones stay 0. Example: six values fill
		/// Point1 and Point2 and leave Point3 and Point4 at the origin.
		/// </summary>
		public VTextBound(params double[] points)
		{
			edgepts = new double[12];
			for (int i = 0; i < System.Math.Min(points.Length, 12); i++)
			{
				edgepts[i] = points[i];
			}
		}

		/// <summary>
		/// A double[] is used as is, not copied, so later Point setters write into the caller's
		/// array, which must hold at least twelve values for Point4. Anything else gives twelve
		/// zeros.
		/// </summary>
		public VTextBound(object points)
		{
			if (points is double[])
			{
				edgepts = (double[])points;
				return;
			}
			edgepts = new double[12];
			return;
		}

		/// <summary>
		/// Returns the internal array itself, and copies of the struct share it, so writing into it
		/// changes every copy.
		/// </summary>
		public double[] ToArray()
		{
			return edgepts;
		}

		public Point3D Point1
		{
			get
			{
				return new Point3D(edgepts[0], edgepts[1], edgepts[2]);
			}
			set
			{
				edgepts[0] = value.X;
				edgepts[1] = value.Y;
				edgepts[2] = value.Z;
			}
		}

		public Point3D Point2
		{
			get
			{
				return new Point3D(edgepts[3], edgepts[4], edgepts[5]);
			}
			set
			{
				edgepts[3] = value.X;
				edgepts[4] = value.Y;
				edgepts[5] = value.Z;
			}
		}

		public Point3D Point3
		{
			get
			{
				return new Point3D(edgepts[6], edgepts[7], edgepts[8]);
			}
			set
			{
				edgepts[6] = value.X;
				edgepts[7] = value.Y;
				edgepts[8] = value.Z;
			}
		}

		public Point3D Point4
		{
			get
			{
				return new Point3D(edgepts[9], edgepts[10], edgepts[11]);
			}
			set
			{
				edgepts[9] = value.X;
				edgepts[10] = value.Y;
				edgepts[11] = value.Z;
			}
		}
	}

	public class VText : VGeometry
	{
		/// <summary>
		/// Null when primary is not a vdText, because the cast uses as.
		/// </summary>
		public vdText Me
		{
			get
			{
				return primary as vdText;
			}
		}

		/// <summary>
		/// The center is the text's insertion point.
		/// </summary>
		public override Point3D Center
		{
			get
			{
				return GeometryConvert.FromValue(Me.InsertionPoint);
			}
			set
			{
				Me.InsertionPoint = GeometryConvert.ToGPoint(value);
			}
		}

		public VText(vdText m)
			: base(m)
		{
		}

		public bool Bold
		{
			get
			{
				return Me.Bold;
			}
			set
			{
				Me.Bold = value;
			}
		}

		public vdText.ExtraOverideFlags ExtraOveride
		{
			get
			{
				return Me.ExtraOveride;
			}
			set
			{
				Me.ExtraOveride = value;
			}
		}

		public Point3D AlignmentPoint
		{
			get
			{
				return GeometryConvert.FromValue(Me.AlignmentPoint);
			}
			set
			{
				Me.AlignmentPoint = GeometryConvert.ToGPoint(value);
			}
		}

		/// <summary>
		/// The enums are converted by number in both directions, so their members must line up by
		/// value.
		/// </summary>
		public TextOrientationFlag Orientation
		{
			get
			{
				return (TextOrientationFlag)Me.Flag;
			}
			set
			{
				Me.Flag = (vdText.TextOrientationFlag)value;
			}
		}

		public string Text
		{
			get
			{
				return Me.TextString;
			}
			set
			{
				Me.TextString = value;
			}
		}

		public string StyleName
		{
			get
			{
				return Me.Style.Name;
			}
			set
			{
				// Spaces become underscores before the lookup, so "My Style" is searched as
				// "My_Style".
				Me.Style = Me.Document.TextStyles.FindName(value.Replace(" ", "_"));
			}
		}

		public vdTextstyle Style
		{
			get
			{
				return Me.Style;
			}
		}

		public double Rotation
		{
			get
			{
				return Me.Rotation;
			}
			set
			{
				Me.Rotation = value;
			}
		}

		public double ObliqueAngle
		{
			get
			{
				return Me.ObliqueAngle;
			}
			set
			{
				Me.ObliqueAngle = value;
			}
		}

		public double Height
		{
			get
			{
				return Me.Height;
			}
			set
			{
				Me.Height = value;
			}
		}

		public double WidthFactor
		{
			get
			{
				return Me.WidthFactor;
			}
			set
			{
				Me.WidthFactor = value;
			}
		}

		public TextVerticalJustificationFlag VerticalJustify
		{
			get
			{
				return (TextVerticalJustificationFlag)Me.VerJustify;
			}
			set
			{
				// The value is narrowed to sbyte before becoming VdConstVerJust, so members are
				// matched by number. The horizontal setter below does the same.
				Me.VerJustify = (VectorDraw.Professional.Constants.VdConstVerJust)(sbyte)value;
			}
		}

		public TextHorizontalJustificationFlag HorizontalJustify
		{
			get
			{
				return (TextHorizontalJustificationFlag)Me.HorJustify;
			}
			set
			{
				Me.HorJustify = (VectorDraw.Professional.Constants.VdConstHorJust)(sbyte)value;
			}
		}

		public Box TextBox
		{
			get
			{
				return Me.TextBox;
			}
		}

		public grTextStyleExtra.TextLineFlags TextLine
		{
			get
			{
				return Me.TextLine;
			}
			set
			{
				Me.TextLine = value;
			}
		}

		public double Thickness
		{
			get
			{
				return Me.Thickness;
			}
			set
			{
				Me.Thickness = value;
			}
		}

		public Point3D Extrusion
		{
			get
			{
				return Me.ExtrusionVector.FromValue();
			}
			set
			{
				Me.ExtrusionVector = value.ToVector();
			}
		}

		public VTextBound GetTextBox()
		{
			// Corners go lower-left, lower-right, upper-right, upper-left with Z set to 0, so only
			// the 2D box is kept.
			return new VTextBound(Me.BoundingBox.Left, Me.BoundingBox.Bottom, 0.0, Me.BoundingBox.Right, Me.BoundingBox.Bottom, 0.0, Me.BoundingBox.Right, Me.BoundingBox.Top, 0.0, Me.BoundingBox.Left, Me.BoundingBox.Top, 0.0);
		}
	}

}
