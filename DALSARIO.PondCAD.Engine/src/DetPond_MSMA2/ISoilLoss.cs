namespace DALSARIO.PondCAD.Engine.DetPond_MSMA2
{
	/// <summary>
	/// Members carry implicit values from zero in declaration order; reordering or inserting
	/// changes any stored or serialized value.
	/// </summary>
	public enum Region
	{
		TerengganuKelantan,
		JohorNegeriSembilanMalaccaSelangorPahang,
		PerakKedahPenangPerlis,
		MountainousArea,
		UrbanAreaKualaLumpur,
		BruneiAirport,
		BorneoRegion1,
		BorneoRegion2,
		BorneoRegion3,
		BorneoRegion4,
		BorneoRegion5,
		BorneoRegion6,
		BorneoRegion7,
		BorneoRegion8,
		BorneoRegion9,
		// No table of their own: GetTable gives them the Brunei table.
		Sabah,
		Unknown
	}
	public interface ISoilLoss
	{
		double InitialSoilLoss { get; }
		double CalcProportionalLoss(params double[] value);
	}
}
