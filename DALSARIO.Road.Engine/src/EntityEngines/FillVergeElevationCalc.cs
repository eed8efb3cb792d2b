/*
 * Builds a fill-side verge profile at a chainage when the ground lies below the road's inner
 * elevation, which is the reverse of the cut-side drain test. Calculate takes the side's single
 * verge, samples the ground at the inner edge, and hands the verge dimensions to
 * GenerateDrainProfile. That method adds one sloped segment and returns the distinct points sorted
 * by width.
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
    public class FillVergeElevationCalc
    {
		private readonly RoadStringEngine _rs;

		public FillVergeElevationCalc(RoadStringEngine rs)
		{
			this._rs = rs;
		}

		public FillVergeElevationProfile GenerateDrainProfile(FillVergeDimension dimension, double startingWidth, double startingElevation)
		{
			double w = startingWidth;
			double e = startingElevation;

			List<FillVergeElevationProfile.WidthElev> lstWidElev = new List<FillVergeElevationProfile.WidthElev>();

			lstWidElev.Add(new FillVergeElevationProfile.WidthElev(w, e));

			// Width grows by X0 times 1000 and elevation falls by R0 times the unscaled X0. For
			// example, start 3000, 10 with X0 1 and R0 0.05 gives 4000, 9.95.
			w += dimension.X0 * 1000;
			e += -dimension.R0 * dimension.X0;
			lstWidElev.Add(new FillVergeElevationProfile.WidthElev(w, e));

			var lstUnique = lstWidElev.Distinct().ToList();
			lstUnique.Sort(new WidthElevationComparer());

			// With X0 at zero both points share a width and collapse to one, so an empty profile
			// with null fields is returned.
			if (lstUnique.Count < 2)
				return new FillVergeElevationProfile();

			var cde = new FillVergeElevationProfile();
			cde.StartElevation = lstUnique.First();
			cde.EndElevation = lstUnique.Last();
			cde.Intermediate = new List<FillVergeElevationProfile.WidthElev>();
			for (int i = 1; i < lstUnique.Count - 1; i++) {
				cde.Intermediate.Add(lstUnique[i]);
			}

			return cde;
		}

		private class WidthElevationComparer : IComparer<FillVergeElevationProfile.WidthElev>
		{
			public int Compare(FillVergeElevationProfile.WidthElev x, FillVergeElevationProfile.WidthElev y)
			{
				if (x.Width > y.Width)
					return 1;
				else if (x.Width < y.Width)
					return -1;
				else
					return 0;
			}
		}

		public FillVergeElevationProfile Calculate(double chainage, double innerWidth, bool isLeft)
		{
			// Single requires exactly one verge on the chosen side and throws otherwise.
			var csd = isLeft ? this._rs.Road.RoadOffsets.Left.OfType<Road.Data.Entities.RoadWidth.FillsideVerge>().Single() :
				this._rs.Road.RoadOffsets.Right.OfType<Road.Data.Entities.RoadWidth.FillsideVerge>().Single();
			var isSign = isLeft ? -1 : 1;
			var innerPoint = this._rs.HorizontalAlignment.PointAt(chainage, isSign * innerWidth / 1000) * 1000;
			var groundZ = this._rs.GroundLevels.ZFinder.ZVallueFinderValue.FindZ(innerPoint);
			var innerElevation = this._rs.GetInnerElevation(chainage, csd);
			if (groundZ < innerElevation * 1000)
			{
				return GenerateDrainProfile(csd.FillSideDimension, innerWidth, innerElevation);
			}
			else
			{
				return new FillVergeElevationProfile();
			}
		}
    }


}
