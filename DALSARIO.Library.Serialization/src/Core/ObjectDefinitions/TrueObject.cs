/*
 * Object definition that, unlike a null one, carries an instance part.
 */
namespace DALSARIO.Library.Serialization.Core.ObjectDefinitions
{
    public interface TrueObject : ObjectDefinition
    {
        InstanceDefinition Instance { get; }
    }
}
