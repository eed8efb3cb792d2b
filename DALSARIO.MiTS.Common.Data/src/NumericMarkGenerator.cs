/*
 * Hands out numeric marks one above the highest integer among the used marks. It scans the set
 * once, then counts up from a cached maximum until UsedMarks is assigned again.
 */
using System.Collections.Generic;

namespace DALSARIO.MiTS.Common.Data;

public class NumericMarkGenerator
{
    private ISet<string> _usedMarks;
    public ISet<string> UsedMarks
    {
        get => _usedMarks;
        set
        {
            _usedMarks = value;
            // Resetting to -1 makes the next Generate rescan the new set. Adding to the same set
            // object later does not trigger a rescan.
            max = -1;
        }
    }

    private int max = -1;

    public string Generate()
    {
        if (max == -1)
        {
            max = 0;
            foreach (string m in UsedMarks ?? new HashSet<string>())
            {
                // Non-numeric and negative marks are skipped because max starts at 0. For example,
                // {"3","A","7"} yields "8" and then "9", and a null or empty set yields "1" first.
                if (int.TryParse(m, out var val) && val > max)
                {
                    max = val;
                }
            }
        }

        max++;

        return max.ToString();
    }
}
