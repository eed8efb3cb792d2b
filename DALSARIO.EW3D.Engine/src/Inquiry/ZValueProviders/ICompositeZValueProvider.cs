using System.Collections.Generic;

namespace DALSARIO.EW3D.Engine.Inquiry.ZValueProviders
{
    /// <summary>
    /// T limits which kind of provider can be a child of the composite.
    /// </summary>
    public interface ICompositeZValueProvider<T> : IZValueProvider where T : IZValueProvider
    {
        /// <summary>
        /// When being asked for z value, this instance will pick the "best" among child instances.
        /// </summary>
        IEnumerable<T> ChildZProviders();
    }
}
