using DALSARIO.Library.Serialization.Core.Types;

namespace DALSARIO.Library.Serialization.Core.ObjectDefinitions
{
    /// <summary>
    /// Header for a type object, which is built as the registered type of the requested class.
    /// </summary>
    public class TypeDef : TrueObjectDefinition
    {
        public TypeDef(InstanceDefinition instance) : base(instance)
        {
        }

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
