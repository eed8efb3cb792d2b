/*
 * Object definition for a null object; ObjectData emits it when the wrapped object is null, and it
 * has no instance marker.
 */
namespace DALSARIO.Library.Serialization.Core.ObjectDefinitions
{
    public class NullDef : ObjectDefinition
    {
        public NullDef()
        {
        }

        public void Accept(ObjectDefinitionVisitor visitor)
        {
            visitor.Visit(this);
        }

        public T Accept<T>(ObjectDefinitionVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }
    }
}
