using System.Collections.Generic;

namespace DALSARIO.MiTS.Common.Data;

/// <summary>
/// Produces marks made of a fixed prefix and a number one above the highest number found after
/// that prefix among the marks in use; marks with another prefix or no number are ignored.
/// </summary>
public class PrefixedNumericMarkGenerator
{
    private readonly string _prefix;
    private ISet<string> _usedMarks;
    private int max = -1;

    public PrefixedNumericMarkGenerator(string prefix)
    {
        _prefix = prefix ?? string.Empty;
    }

    public ISet<string> UsedMarks
    {
        get => _usedMarks;
        set
        {
            _usedMarks = value;
            // Replacing the set resets the cache so the next call rescans it.
            max = -1;
        }
    }

    /// <summary>
    /// With prefix "P" and used marks {"P3", "P10", "Q20", "P"} the first call returns "P11", the
    /// next "P12" without rescanning.
    /// </summary>
    public string Generate()
    {
        if (max == -1)
        {
            max = 0;
            foreach (string m in UsedMarks ?? new HashSet<string>())
            {
                if (m != null && m.StartsWith(_prefix) && int.TryParse(m.Substring(_prefix.Length), out var val) && val > max)
                {
                    max = val;
                }
            }
        }

        max++;

        return _prefix + max;
    }
}
