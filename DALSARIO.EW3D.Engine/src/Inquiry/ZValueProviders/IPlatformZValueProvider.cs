/*
 * Declares a height provider that also reports the platform type it serves.
 */
using DALSARIO.EW3D.EWData;

namespace DALSARIO.EW3D.Engine.Inquiry.ZValueProviders
{
    public interface IPlatformZValueProvider : IZValueProvider
    {
        PlatformType PlatformType { get; }
    }
}
