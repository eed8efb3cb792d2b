/*
 * Label choices for a platform, numbered from 0. The third member carries an OverrideName
 * attribute with the spaced text "Platform and Earthworks".
 */
using DALSARIO;

namespace DALSARIO.Parameters.EW3D
{
    public enum PlatformLabel { Platform, Earthworks, [Utilities.Utils.OverrideName("Platform and Earthworks")] PlatformAndEarthworks }
}
