namespace DALSARIO.Geometry
{
    /// <summary>
    /// Translate, Rotate and Pad return a PolygonD, while the Native forms return the geometry's
    /// own interface type.
    /// </summary>
    public interface I2DGeometry : I1DGeometry, IGeometry
    {
        /// <summary>
        /// Moves the geometry to the specified location.
        /// </summary>
        PolygonD Translate(PointD point);

        /// <summary>
        /// Moves the geometry to the specified location.
        /// </summary>
        I2DGeometry TranslateNative(PointD point);

        /// <summary>
        /// Rotates the geometry by the specified angle.
        /// </summary>
        PolygonD Rotate(double angleR);

        /// <summary>
        /// Pads the geometry by specified amount.
        /// </summary>
        PolygonD Pad(double thickness);

        /// <summary>
        /// Pads the geometry by specified amount.
        /// </summary>
        I2DGeometry PadNative(double thickness);

        /// <summary>
        /// Returns an object of the type Rectangle bounding the geometry.
        /// </summary>
        RectangleD RectBound();


        /// <summary>
        /// return the area of the geometry
        /// </summary>
        double Area { get; }
    }
}
