/*
 * Tag byte values for a non-null object header: Object is 0, Type is 1 and Version is 2.
 */
namespace DALSARIO.Library.Serialization.Binary
{
    public enum ObjectType
    {
        Object,
        Type,
        Version
    }
}
