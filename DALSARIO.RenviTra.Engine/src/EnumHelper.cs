/*
 * Converts between enums and their integer or display-string forms. Terrain and area types become
 * integers and back through plain casts. Road categories map to and from fixed English labels.
 * ToRoadCategroy and ToReadableString use the same eight labels, so each category survives a round
 * trip through its text form.
 */
namespace DALSARIO.RenviTra.Engine;

using System;

public static class EnumHelper
{
    public static int ToInt(this TypeOfTerrain terrain) => (int)terrain;

    /// <summary>
    /// This is a plain cast with no range check, so any integer converts, even one that matches no
    /// defined member.
    /// </summary>
    public static TypeOfTerrain ToTypeOfTerrain(this int terrain) => (TypeOfTerrain)terrain;

    public static int ToInt(this TypeoOfArea area) => (int)area;

    public static TypeoOfArea ToTypeoOfArea(this int area) => (TypeoOfArea)area;

    public static RoadCategory ToRoadCategroy(string catString)
    {
        // Matching is exact and case-sensitive, so "primary road" or a trailing space falls
        // through to the exception.
        switch (catString)
        {
            case "Expressway":
                return RoadCategory.Expressway;

            case "Highway":
                return RoadCategory.Highway;

            case "Primary Road":
                return RoadCategory.PrimaryRoad;

            case "Secondary Road":
                return RoadCategory.SecondaryRoad;

            case "Minor Road":
                return RoadCategory.MinorRoad;

            case "Arterials":
                return RoadCategory.Arterials;

            case "Collector":
                return RoadCategory.Collector;

            case "Local Street":
                return RoadCategory.LocalStreet;

            default:
                // Unknown text throws rather than returning a default category.
                throw new NotImplementedException(catString + " is not implemented");
        }
    }

    public static string ToReadableString(this RoadCategory cat)
    {
        switch (cat)
        {
            case RoadCategory.Expressway:
                return "Expressway";

            case RoadCategory.Highway:
                return "Highway";

            case RoadCategory.PrimaryRoad:
                return "Primary Road";

            case RoadCategory.SecondaryRoad:
                return "Secondary Road";

            case RoadCategory.MinorRoad:
                return "Minor Road";

            case RoadCategory.Arterials:
                return "Arterials";

            case RoadCategory.Collector:
                return "Collector";

            case RoadCategory.LocalStreet:
                return "Local Street";

            default:
                // A value outside the eight known categories gives an empty string instead of
                // throwing.
                return "";
        }
    }
}
