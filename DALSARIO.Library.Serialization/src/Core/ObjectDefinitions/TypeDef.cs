/*
 * Object definition for TypeDefinition or PureTypeDefinition objects, which ObjectData writes
 * without a preceding type and with only their own version number.
 */
using DALSARIO.Library.Serialization.Core.Types;

namespace DALSARIO.Library.Serialization.Core.ObjectDefinitions
{
    public class TypeDef : TrueObjectDefinition
    {
        public TypeDef(InstanceDefinition instance) : base(instance) { }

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
