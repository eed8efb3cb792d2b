
namespace Xbim.Ifc4.SharedBldgElements
{
    internal static class Placeholder
    {
    }
}
