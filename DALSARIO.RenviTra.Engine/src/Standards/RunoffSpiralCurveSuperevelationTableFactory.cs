/*
 * Builds one superelevation table for each supplied standards set and returns them by their
 * SuperETableStandards value. Separately, it gives a maximum relative gradient for a design speed
 * from a fixed map that is created lazily. The tables are built once in the constructor and are
 * only read afterwards, and Table is the only public way to reach them.
 */
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Parameters.Road;

namespace DALSARIO.RenviTra.Engine.Standards;

public class RunoffSpiralCurveSuperevelationTableFactory : IRSCSuperevelationTableFactory
{
    private readonly IEnumerable<ISuperevelationTable> tables;

    /// <summary>
    /// Passes the array on to the enumerable constructor, so both constructors build the tables the
    /// same way.
    /// </summary>
    public RunoffSpiralCurveSuperevelationTableFactory(params ISuperelevationStandards[] standards):this(standards.ToList())
    {
    }

    public RunoffSpiralCurveSuperevelationTableFactory(IEnumerable<ISuperelevationStandards> standards)
    {
        // ToArray runs the Select immediately, so each SuperelevationTable is built once here and
        // not again each time tables is enumerated.
        tables = standards.Select(s => new SuperelevationTable(s)).ToArray();
    }

    private ISuperevelationTable ChooseCorrectTable(SuperETableStandards superETableStandards)
    {
        if (tables != null && tables.Any())
        {
            // If two standards sets share the same SuperETableStandards value, the one supplied
            // first is returned.
            return tables.FirstOrDefault(x => x.SuperETableStandards == superETableStandards);
        }
        return null;
    }

    public ISuperevelationTable Table(SuperETableStandards superETableStandards)
    {
        var table = ChooseCorrectTable(superETableStandards);
        if (table == null)
        {
            // A standard with no matching table raises an exception instead of returning null, so
            // callers can use the result without a null check.
            throw new System.NullReferenceException("ISuperevelationTable is not initialized properly.");
        }
        return table;
    }

    /// <summary>
    /// Lazy defers building the map until the first GetMaxRelativeGradients call.
    /// </summary>
    private readonly System.Lazy<Dictionary<int, double>> maxRelativeGrad =
        new System.Lazy<Dictionary<int, double>>(createTable);

    private static Dictionary<int, double> createTable()
    {
        return new Dictionary<int, double> {
            {20, 125},
            {30, 133},
            {40, 143},
            {50, 150},
            {60, 167},
            {70, 182},
            {80, 200},
            {90, 210},
            {100, 222},
            {110, 238},
            {120, 263},
            {130, 286}
        };
    }

    public double GetMaxRelativeGradients(int speed)
    {
        // Speeds below the smallest key take the value for 20 and speeds above the largest take
        // the value for 130; for example, 10 gives 125 and 150 gives 286.
        if (!maxRelativeGrad.Value.ContainsKey(speed))
        {
            if (speed < maxRelativeGrad.Value.Keys.Min())
            {
                return maxRelativeGrad.Value[maxRelativeGrad.Value.Keys.Min()];
            }
            if (speed > maxRelativeGrad.Value.Keys.Max())
            {
                return maxRelativeGrad.Value[maxRelativeGrad.Value.Keys.Max()];
            }
        }
        return maxRelativeGrad.Value[speed];
    }
}
