/*
 * Maps a numeric key to one of a list of values by position, with subclasses supplying Keys in the
 * same order as Values. Middle mode returns the value of the nearest key. The other modes return a
 * neighbour of a key that falls between two adjacent keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.MiTS.Common.Data.DataStructures;

public abstract class LookupData<T>(IList<T> values) : ILookupData<T>
{
    protected readonly List<T> Values = new(values);

    protected abstract List<double> Keys { get; }

    public virtual T LookUp(double key) => LookUpMiddleInterpolation(key);

    /// <summary>
    /// The scan stops at the first pair where the distance starts growing, so it expects monotonic
    /// keys. Ties go to the later entry: with keys 0, 10, 20 and key 5, the scan continues past
    /// index 1 and returns Values[1].
    /// </summary>
    private T LookUpMiddleInterpolation(double key)
    {
        for (var i = 1; i < Values.Count; i++)
        {
            if (Math.Abs(Keys[i] - key) > Math.Abs(Keys[i - 1] - key))
                return Values[i - 1];
        }

        return Values.Last();
    }

    public T LookUp(TableColumnInterpolation interpolation, double key)
    {
        if (interpolation == TableColumnInterpolation.Middle)
            return LookUpMiddleInterpolation(key);

        for (var i = 1; i < Values.Count; i++)
        {
            if (Keys[i] == key)
                return Values[i];

            if (Keys[i - 1] == key)
                return Values[i - 1];

            // A negative product means the key lies strictly between the two adjacent keys,
            // whichever way they are ordered.
            if ((Keys[i] - key) * (Keys[i - 1] - key) < 0)
            {
                // Min returns the neighbour with the smaller key, and any other mode returns the
                // larger one.
                if (Keys[i] > Keys[i - 1])
                    return interpolation == TableColumnInterpolation.Min
                        ? Values[i - 1]
                        : Values[i];
                return interpolation == TableColumnInterpolation.Min
                    ? Values[i]
                    : Values[i - 1];
            }
        }

        // A key outside every pair gets the nearer end value, and a tie goes to the first.
        return Math.Abs(Keys.First() - key) > Math.Abs(Keys.Last() - key) ? Values.Last() : Values.First();
    }

    public void SetValue(double key, T value)
    {
        // IndexOf compares doubles exactly, so the key must match a stored key bit for bit.
        var i = Keys.IndexOf(key);
        if (i == -1 || i >= Values.Count) throw new ArgumentException("Key not found");

        Values[i] = value;
    }

    protected Dictionary<double, T> RawData()
    {
        // Zip stops at the shorter list, and ToDictionary throws if two keys are equal.
        return Values.Zip(Keys, (v, k) => new KeyValuePair<double, T>(k, v)).ToDictionary(kv => kv.Key,
            kv => kv.Value);
    }
}
