/*
 * Exposes a text style's font files, bold, italic, underline, strike-out, outline and overline
 * flags, code page, oblique angle, orientation, name, width factor and extra settings as
 * read-write properties, plus a read-only GrTextStyle. Each property goes through Me, so every
 * read and write lands directly on the engine object, with nothing cached in this class.
 */
using DALSARIO.VectorDrawUtilities.Constants;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Render;

namespace DALSARIO.VectorDrawUtilities.Entity
{
	/// <summary>
	/// Wraps a vdTextstyle.
	/// </summary>
	public sealed class VTextStyle : VPrimary
	{
		/// <summary>
		/// The as cast gives null, not an exception, when the base's primary object is not a
		/// vdTextstyle; every property below then throws NullReferenceException.
		/// </summary>
		public vdTextstyle Me
		{
			get
			{
				return primary as vdTextstyle;
			}
		}

		public string BigFontFile
		{
			get
			{
				return Me.BigFontFile;
			}
			set
			{
				Me.BigFontFile = value;
			}
		}

		public grTextStyleExtra Extra
		{
			get
			{
				return Me.Extra;
			}
			set
			{
				Me.Extra = value;
			}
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

		public bool Italic
		{
			get
			{
				return Me.IsItalic;
			}
			set
			{
				Me.IsItalic = value;
			}
		}

		public bool Underline
		{
			get
			{
				return Me.IsUnderLine;
			}
			set
			{
				Me.IsUnderLine = value;
			}
		}

		public bool StrikeOut
		{
			get
			{
				return Me.IsStrikeOut;
			}
			set
			{
				Me.IsStrikeOut = value;
			}
		}

		public bool Outline
		{
			get
			{
				return Me.DrawOutline;
			}
			set
			{
				Me.DrawOutline = value;
			}
		}

		public bool IsOverLine
		{
			get
			{
				return Me.IsOverLine;
			}
			set
			{
				Me.IsOverLine = value;
			}
		}

		public grTextStyle GrTextStyle
		{
			get
			{
				return Me.GrTextStyle;
			}
		}

		public grTextStyle.VdConstCodePage CodePage
		{
			get
			{
				return Me.CodePage;
			}
			set
			{
				Me.CodePage = value;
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

		/// <summary>
		/// The casts in both directions map by numeric value, so each TextOrientationFlag member
		/// matches the vdTextstyle.TextOrientationFlag member with the same underlying number.
		/// </summary>
		public TextOrientationFlag Orientation
		{
			get
			{
				return (TextOrientationFlag)Me.Flag;
			}
			set
			{
				Me.Flag = (vdTextstyle.TextOrientationFlag)value;
			}
		}

		public string FontFile
		{
			get
			{
				return Me.FontFile;
			}
			set
			{
				Me.FontFile = value;
			}
		}

		public string Name
		{
			get
			{
				return Me.Name;
			}
			set
			{
				Me.Name = value;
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


		public VTextStyle(vdTextstyle obj)
			: base(obj)
		{
		}
	}

}
