/*
 * Object definition for an ordinary serializable object that is neither a type nor a version
 * object, wrapping its instance marker.
 */
namespace DALSARIO.Library.Serialization.Core.ObjectDefinitions
{
    public class ObjectDef : TrueObjectDefinition
    {
        public ObjectDef(InstanceDefinition instance) : base(instance) { }

        public override void Accept(ObjectDefinitionVisitor visitor)
        {
            visitor.Visit(this);
        }

        public override T Accept<T>(ObjectDefinitionVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }
    }
}
