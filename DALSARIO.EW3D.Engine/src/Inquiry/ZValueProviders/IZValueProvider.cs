using DALSARIO.Geometry;
using System;

namespace DALSARIO.EW3D.Engine.Inquiry.ZValueProviders
{
    /// <summary>
    /// Feed the manager height-retrieving instructions. (acutally they are functions)
    /// We can add as many instruction as we want.
    /// Different kind of inquiries would require different set of instructions.
    /// </summary>
    public interface IZValueProvider
    {
        /// <summary>
        /// Identifies this provider among the others.
        /// </summary>
        string Key { get; }


        /// <summary>
        /// Returns false when this provider has no height at the location. The preference decides
        /// which height is chosen when there are several.
        /// </summary>
        bool TryGetZ(PointD location, out double z, HeightPreference preference);
        
        /// <summary>
        /// When false, this provider should be skipped.
        /// </summary>
        bool IsAvailable { get; }

        /// <summary>
        /// Raised when the provider's data has changed and the heights it gives are out of date.
        /// </summary>
        event EventHandler UpdateRequested;
    }

    public enum HeightPreference
    {
        /// <summary>
        /// Need highest height.
        /// </summary>
        Highest,
        /// <summary>
        /// Nedd lowest height.
        /// </summary>
        Lowest,
        /// <summary>
        /// Pick any.
        /// </summary>
        Maintain
    }
}
