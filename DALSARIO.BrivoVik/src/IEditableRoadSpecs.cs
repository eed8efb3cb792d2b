/*
 * Road objects whose design standard can be edited: they expose the current location, standard ID,
 * category and terrain, apply all four together through ChangeStandards, and report speed and
 * superelevation limits.
 */
namespace DALSARIO.BrivoVik
{
    using DALSARIO.RenviTra.Engine;

	public interface IEditableRoadSpecs
	{
		Project ProjWeakRef { get;}
		TypeOfLocation LocationType { get; }
		string DesignStandardID { get; }
		RoadCategory Category { get; }
        AreaTerrainType TerrainType { get; set; }

        void ChangeStandards(TypeOfLocation location, string designStd, RoadCategory category, AreaTerrainType terrain);

		int MaxDesignSpeed { get; }
		double MaxSuperelevationRate { get; }

		int UserDesignSpeed { get; set; }
		double SuperelevationRate { get; set; }
	}
}
