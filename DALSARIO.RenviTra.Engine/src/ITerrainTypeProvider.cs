using System.ComponentModel.Composition;

namespace DALSARIO.RenviTra.Engine
{
    /// <summary>
    /// Defines a terrain type provider for a Location type
    /// </summary>
    [InheritedExport(typeof(ITerrainTypeProvider))]
    public interface ITerrainTypeProvider
    {
        /// <summary>
        /// Terrain types allowed for a location type. MEF exports every implementation of this
        /// interface.
        /// </summary>
        AreaTerrainType[] GetTerrains(TypeOfLocation LocationType);
    }
}
