/*
 * Structure layer kinds, numbered from 0. Terrain carries an OverrideName attribute of
 * OriginalGroundLevel.
 */
namespace DALSARIO.Parameters.EW3D
{
    public enum StructureLayerEnum { [Utilities.Utils.OverrideName("OriginalGroundLevel")] Terrain, Road, ResidentialArea, SubPlatform, Wall, Others, ContourLines, Pond }
}
