/*
 * A horizontal curve's kind: circular, or spiral.
 */
namespace DALSARIO.Road.Data.Entities.Horizontal
{
	public enum HorizontalCurveType
	{
		Circular = 0,
		Spiral,
	}
}
