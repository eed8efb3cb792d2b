using DALSARIO.Library.Serialization.Core.Types;

namespace DALSARIO.Library.Serialization.Core.ObjectDefinitions
{
    /// <summary>
    /// Instance stored without an ID, so nothing can refer to it.
    /// </summary>
    public class SoleInstance : TargetObject
    {
        public override void Accept(InstanceDefinitionVisitor visitor)
        {
            visitor.Visit(this);
        }

        public override T Accept<T>(InstanceDefinitionVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }
    }
}
