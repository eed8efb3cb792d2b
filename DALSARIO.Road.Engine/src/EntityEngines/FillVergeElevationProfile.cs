/*
 * Holds a verge profile as start, end and intermediate width-elevation points. The parameterless
 * constructor leaves all three null, which is what callers get when no verge applies.
 */
using System.Collections.Generic;

namespace DALSARIO.Road.Engine.EntityEngines
{
    public class FillVergeElevationProfile
	{
		public class WidthElev
		{
			public double Width { get; set; }
			public double Elevation { get; set; }

			public WidthElev(double width, double elevation)
			{
				Width = width;
				Elevation = elevation;
			}

			/// <summary>
			/// Equality and hash use Width only, so Distinct treats points at the same width as
			/// duplicates whatever their elevations.
			/// </summary>
			public override bool Equals(object obj)
			{
				var item = obj as WidthElev;
				return this.Width == item.Width;
			}

			public override int GetHashCode()
			{
				return Width.GetHashCode();
			}
		}
		public FillVergeElevationProfile()
		{
		}

		public WidthElev StartElevation { get; set; }
		public WidthElev EndElevation { get; set; }
		public List<WidthElev> Intermediate { get; set; }
	}
}
