namespace DALSARIO.MiTS.Common.Data.DataStructures;

/// <summary>
/// How a table value is taken for a key that lies between two of the table's keys.
/// </summary>
public enum TableColumnInterpolation
{
    /// <summary>The value of the nearer key.</summary>
    Middle,

    /// <summary>The value of the smaller key.</summary>
    Min,

    BiLinear,
}

/// <summary>
/// A table of values looked up by a numeric key.
/// </summary>
public interface ILookupData<T>
{
    T LookUp(double key);

    T LookUp(TableColumnInterpolation interpolation, double key);
}
