/*
 * Represents one row of a superelevation table: a design radius, the superelevation type and rate,
 * and minimum lengths by lane count, three of which are derived from the two-lane length.
 */
using DALSARIO.RenviTra.Engine.Superelevation;

namespace DALSARIO.RenviTra.Engine.Standards;

public class SuperevelationTableItem
{
    public SuperevelationTableItem()
    {
        // A new row starts with a rate of 0.025 until e is set.
        e = 0.025f;
    }

    public int DesignRadius { get; internal set; }

    public SuperelevationValueType eType { get; set; }

    public float e { get; set; }

    public float L2Lanes { get; internal set; }

    public float L4Lanes { get; internal set; }

    /// <summary>
    /// For example, an L2Lanes of 40 gives 48 for three lanes, 68 for five and 80 for six; L4Lanes
    /// is stored separately.
    /// </summary>
    public float L3Lanes { get { return 1.2f * L2Lanes; } }

    public float L5Lanes { get { return 1.7f * L2Lanes; } }

    public float L6Lanes { get { return 2.0f * L2Lanes; } }

    public float GetMinLength(int numOfLanes)
    {
        switch (numOfLanes)
        {
            case 2:
                return L2Lanes;
            case 3:
                return L3Lanes;
            case 4:
                return L4Lanes;
            case 5:
                return L5Lanes;
            case 6:
                return L6Lanes;
            // Lane counts outside 2 to 6 fall back to the two-lane length.
            default:
                return L2Lanes;
        }
    }
}
