namespace DALSARIO.Utilities.Measurements
{
    /// <summary>
    /// Length units that Measurement converts between; None is no unit and cannot be converted.
    /// </summary>
    public enum Unit
    {
        None,
        Millimeter,
        Centimeter,
        Meter,
        Kilometer,
        Inch,
        Feet,
    }
}
