/*
 * Snaps a requested radius up to the nearest entry in a fixed table of design radii. The table
 * runs from 7000 down to 20.
 */
namespace DALSARIO.RenviTra.Engine;

using DALSARIO.Utilities.Interface;
using System.Linq;

public static class DesignRadiusHelper
{
    private static int[] values = new int[]{
        7000,
        5000,
        3000,
        2500,
        2000,
        1500,
        1400,

        1300,
        1200,
        1000,
        900,
        800,
        700,
        600,
        500,

        400,
        300,
        250,
        200,
        175,
        150,
        140,

        130,
        120,
        110,
        100,
        90,
        80,
        70,

        60,
        50,
        40,
        30,
        20,
    };

    public static int Ceiling(int value)
    {
        // The table is in descending order, so this scan starts at the smallest value. It returns
        // the first entry not below the input, which is the smallest listed radius that is at
        // least the value. For example, 1350 passes 1300 and returns 1400, and anything at or
        // below 20 returns 20.
        for (var i = values.Length - 1; i >= 0; i--)
        {
            if (values[i] >= value)
            {
                return values[i];
            }
        }

        // When no entry is large enough (inputs over 7000), the result is capped at the largest
        // radius.
        return values.First();
    }

    public static int[] GetValidValues()
    {
        // Returns the shared table itself, not a copy.
        return values;
    }
}
