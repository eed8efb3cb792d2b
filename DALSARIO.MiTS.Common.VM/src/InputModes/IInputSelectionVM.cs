using System.Collections.Generic;
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.VM.Tabs;
using DALSARIO.MiTS.Common.VM.Various;

namespace DALSARIO.MiTS.Common.VM.InputModes
{
    /// <summary>
    ///     implementation of selecting entities from an area or by location
    /// </summary>
    /// <typeparam name="T">Type of entity that can be selected</typeparam>
    public interface IInputSelectionVM<T> : IInputMode, IScaleVM
    {
        /// <summary>
        ///     get entities from a location
        /// </summary>
        /// <param name="location">target location to be checked for the entities</param>
        /// <param name="tolerance">diameter of the inclusive areas that center is the target location</param>
        T EntityAt(PointD location, double tolerance);

        /// <summary>
        ///     returns entities that were contained or was partially in the rectangle
        /// </summary>
        /// <param name="region">target area to check for the entities</param>
        /// <param name="partial">if true, returning entities can also overlap the target location</param>
        /// <returns></returns>
        IEnumerable<T> GetEntities(RectangleD region, bool partial);

        /// <summary>
        ///     return entities that were contained or was partially in the polygon
        /// </summary>
        /// <param name="polygonD">target polygon to check for the entities</param>
        /// <param name="partial">if true, returning entities can also overlap the target location</param>
        /// <returns></returns>
        IEnumerable<T> GetEntities(PolygonD polygonD, bool partial);

        /// <summary>
        ///     Container for the selected items
        /// </summary>
        SelectionVM<T> Selection { get; }
    }

    /// <summary>
    ///     interface for a input mode that can contain polygon entities
    /// </summary>
    /// <typeparam name="T">polygon type that the ViewModel can contain</typeparam>
    public interface IPolygonInputSelectionVM<T> : IInputSelectionVM<T>
    {
        /// <summary>
        ///     get an entity with preference
        /// </summary>
        /// <param name="position">target location</param>
        /// <param name="tolerable">diameter of the tolerance</param>
        /// <param name="prefered">first filters entities to check entities in this list</param>
        /// <returns>return an entity at that point or null-pt if not available</returns>
        T EntityAt(PointD position, double tolerable, IEnumerable<T> prefered);
    }
}
