/*
 * Builds a cut-side drain cross-section at a chainage when the ground lies above the road's inner
 * elevation there. Calculate takes the side's single drain reserve, samples the ground at the
 * inner edge, and passes the reserve's dimensions to GenerateDrainProfile. That method steps
 * outward segment by segment and returns the distinct breakpoints sorted by width.
 */
using DALSARIO.Geometry;
using DALSARIO.Library.Serialization;
using DALSARIO.Road.Data.Entities.RoadWidth.Parameters;
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Road.Engine;

namespace DALSARIO.Road.Engine.EntityEngines
{
    public class CutDrainElevationCalc
    {
		private readonly RoadStringEngine _rs;

		public CutDrainElevationCalc(RoadStringEngine rs)
		{
			this._rs = rs;
		}

		public CutDrainElevationProfile GenerateDrainProfile(CutDrainDimension dimension, double startingWidth, double startingElevation)
		{
			double w = startingWidth;
			double e = startingElevation;

			List<CutDrainElevationProfile.WidthElev> lstWidElev = new List<CutDrainElevationProfile.WidthElev>();

			lstWidElev.Add(new CutDrainElevationProfile.WidthElev(w, e));

			// Each segment advances width by X times 1000 but changes elevation by the slope times
			// the unscaled X. For example, start 3000, 10 with X0 0.5 and R0 0.04 gives 3500,
			// 9.98.
			w += dimension.X0 * 1000;
			e += -dimension.R0 * dimension.X0;
			lstWidElev.Add(new CutDrainElevationProfile.WidthElev(w, e));

			w += dimension.X1 * 1000;
			e += -dimension.R1 * dimension.X1;
			lstWidElev.Add(new CutDrainElevationProfile.WidthElev(w, e));

			// The third segment is level. The two segments before it fall by their slopes and the
			// two after it rise.
			w += dimension.X2 * 1000;
			e += 0;
			lstWidElev.Add(new CutDrainElevationProfile.WidthElev(w, e));

			w += dimension.X3 * 1000;
			e += dimension.R3 * dimension.X3;
			lstWidElev.Add(new CutDrainElevationProfile.WidthElev(w, e));

			w += dimension.X4 * 1000;
			e += dimension.R4 * dimension.X4;
			lstWidElev.Add(new CutDrainElevationProfile.WidthElev(w, e));

			// Points are equal by width alone, so zero-length segments collapse to the first point
			// at that width. Fewer than two points left gives an empty profile with null fields.
			var lstUnique = lstWidElev.Distinct().ToList();
			lstUnique.Sort(new WidthElevationComparer());

			if (lstUnique.Count < 2)
				return new CutDrainElevationProfile();

			var cde = new CutDrainElevationProfile();
			cde.StartElevation = lstUnique.First();
			cde.EndElevation = lstUnique.Last();
			cde.Intermediate = new List<CutDrainElevationProfile.WidthElev>();
			for (int i = 1; i < lstUnique.Count - 1; i++) {
				cde.Intermediate.Add(lstUnique[i]);
			}

			return cde;
		}

		private class WidthElevationComparer : IComparer<CutDrainElevationProfile.WidthElev>
		{
			public int Compare(CutDrainElevationProfile.WidthElev x, CutDrainElevationProfile.WidthElev y)
			{
				if (x.Width > y.Width)
					return 1;
				else if (x.Width < y.Width)
					return -1;
				else
					return 0;
			}
		}

		public CutDrainElevationProfile Calculate(double chainage, double innerWidth, bool isLeft)
		{
			// Single requires exactly one drain reserve on the chosen side and throws otherwise.
			var csd = isLeft ? this._rs.Road.RoadOffsets.Left.OfType<Road.Data.Entities.RoadWidth.CutsideDrainReserve>().Single() :
				this._rs.Road.RoadOffsets.Right.OfType<Road.Data.Entities.RoadWidth.CutsideDrainReserve>().Single();
			var isSign = isLeft ? -1 : 1;
			// The left side uses a negative offset. The width is divided by 1000 for the offset,
			// and the resulting point is multiplied by 1000 before the ground lookup.
			var innerPoint = this._rs.HorizontalAlignment.PointAt(chainage, isSign * innerWidth / 1000) * 1000;
			var groundZ = this._rs.GroundLevels.ZFinder.ZVallueFinderValue.FindZ(innerPoint);
			var innerElevation = this._rs.GetInnerElevation(chainage, csd);
			if (groundZ > innerElevation * 1000)
			{
				return GenerateDrainProfile(csd.CutSideDimension, innerWidth, innerElevation);
			}
			else
			{
				return new CutDrainElevationProfile();
			}
		}
	}


}
