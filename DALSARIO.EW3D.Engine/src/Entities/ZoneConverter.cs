/*
 * Builds a Zone from the project: positions from the named survey point group, platforms reduced
 * to mark (as Name), pavement thickness and fixed height, and boundary shapes, top-soil depths and
 * marks as three lists in the same boundary order.
 */
using System.Linq;
using DALSARIO.EW3D.Data;
using DALSARIO.EW3D.EWData;
using Platform = DALSARIO.EW3D.EWData.Platform;

namespace DALSARIO.EW3D.Engine.Entities
{
	internal class ZoneConverter
	{
		public Zone Convert(IEW3DProject project, string pointGroupName)
		{
			var points = project.SurveyPoints[pointGroupName].Select(p => p.Position).ToList();
			var platforms = project.Platforms.Select(Convert).ToList();
			var boundaries = project.Boundaries.Select(p => p.Shape).ToList();
			var marks = project.Boundaries.Select(p => p.Mark).ToList();
			var depths = project.Boundaries.Select(p => p.TopSoilDepth).ToList();

			return new Zone(points, platforms, boundaries, depths, marks);
		}

		private static Platform Convert(EW3D.Data.Entities.Platform platform)
		{
			var result = new Platform {
				Name = platform.Mark,
				PavementThickness = platform.PavementThickness,
				FixHeight = platform.FixHeight
			};

			return result;
		}
	}
}
