namespace DALSARIO.Road.Data.Parameters
{
    /// <summary>
    /// Some characteristics, such as width or gradient, may have a precision tolerance, both for mathematical operations or
    /// for display purposes. This interface provides a standard way of identifying a characteristic.
    /// </summary>
    public interface IDecimalPlacesProvider
    {
        /// <summary>
        /// The number of decimal places.
        /// </summary>
        uint DecimalPlaces { get; }
    }
}
