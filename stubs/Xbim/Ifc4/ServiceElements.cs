// Stand-in additions for Xbim.Ifc4: the material and building-service element namespaces, which
// the water network's BIM export names by its usings only (it creates none of their entities).
namespace Xbim.Ifc4.MaterialResource
{
    internal static class Placeholder
    {
    }
}

namespace Xbim.Ifc4.SharedBldgServiceElements
{
    internal static class Placeholder
    {
    }
}
