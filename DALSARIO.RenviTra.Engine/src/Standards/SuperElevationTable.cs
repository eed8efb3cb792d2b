/*
 * Answers superelevation and spiral-length queries for one standards set from a table keyed first
 * by design speed and then by radius in ascending order. Exact matches are read directly. A radius
 * between two rows takes the lower-radius row's value or interpolates between the two rows. A
 * radius below the first row uses the table maximum or the first row's length. All other cases
 * give Invalid or zero.
 */
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.RenviTra.Engine.Superelevation;
using DALSARIO.Parameters.Road;

namespace DALSARIO.RenviTra.Engine.Standards;

public class SuperelevationTable : ISuperevelationTable
{
    public double MaxSuperelevation { get; }

    /// <summary>
    /// The outer key is speed and the inner SortedList is keyed by radius, so index 0 holds the
    /// smallest radius and the loops below walk the radii upward.
    /// </summary>
    private readonly Dictionary<int, SortedList<double, SuperevelationTableItem>> _table;

    public SuperelevationTable(ISuperelevationStandards standards)
    {
        SuperETableStandards = standards.SuperETableStandards;
        _table = standards.Data;
        MaxSuperelevation = standards.MaxSuperelevation;
    }

    public SuperETableStandards SuperETableStandards { get; }

    public SuperevelationTableItem GetItem(int speed, double radius)
    {
        if (_table.ContainsKey(speed) && _table[speed].ContainsKey(radius))
        {
            return _table[speed][radius];
        }

        return null;
    }

    public SuperelevationValueType GetSuperelevation(int speed, double radius, out double supere)
    {
        supere = 0;
        if (_table.ContainsKey(speed) && _table[speed].ContainsKey(radius))
        {
            // Exact hits are rounded to 4 decimals, while the interpolated values below keep 8.
            supere = System.Math.Round(_table[speed][radius].e, 4);
            return _table[speed][radius].eType;
        }
        else if (_table.ContainsKey(speed))
        {
            var l = _table[speed];

            //check in range.
            for (var i = 0; i < l.Keys.Count - 1; i++)
            {
                var ckey = l[l.Keys[i]];
                var nkey = l[l.Keys[i + 1]];
                // Both comparisons are strict, so a radius equal to a DesignRadius matches no
                // bracket. For example, a radius of 450 between rows 400 and 500 takes that pair.
                if (ckey.DesignRadius < radius && nkey.DesignRadius > radius)
                {
                    // When the lower-radius row has a type other than Value, its type and e are
                    // returned as they are, without interpolation.
                    if (ckey.eType != SuperelevationValueType.Value)
                    {
                        supere = System.Math.Round(ckey.e, 4);
                        return ckey.eType;
                    }
                    supere = System.Math.Round(XMath.LinearInterpolate(nkey.DesignRadius,
                            ckey.DesignRadius,
                            nkey.e, ckey.e, radius), 8);
                    return SuperelevationValueType.Value;
                }
            }

            // A radius smaller than the first row's gets MaxSuperelevation, and a radius beyond
            // the largest row falls through to Invalid.
            if (radius < l.First().Value.DesignRadius)
            {
                supere = MaxSuperelevation;
                return SuperelevationValueType.Value;
            }

        }

        return SuperelevationValueType.Invalid;
    }

    public double GetSpiralLength(int speed, double radius)
    {
        if (_table.ContainsKey(speed) && _table[speed].ContainsKey(radius))
        {
            return _table[speed][radius].L2Lanes;
        }

        else if (_table.ContainsKey(speed))
        {
            {
                var l = _table[speed];

                //check in range.
                for (var i = 0; i < l.Keys.Count - 1; i++)
                {
                    var ckey = l[l.Keys[i]];
                    var nkey = l[l.Keys[i + 1]];
                    if (ckey.DesignRadius < radius && nkey.DesignRadius > radius)
                    {
                        return XMath.LinearInterpolate(nkey.DesignRadius,
                                ckey.DesignRadius,
                                nkey.L2Lanes,
                                ckey.L2Lanes, radius)
                            ;
                    }
                }

                // Below the smallest radius, the first row's two-lane length is used; beyond the
                // largest radius, or for an unknown speed, the result is 0.
                if (radius < l.First().Value.DesignRadius)
                {
                    return l.First().Value.L2Lanes;
                }
            }
        }

        return 0;
    }
}
