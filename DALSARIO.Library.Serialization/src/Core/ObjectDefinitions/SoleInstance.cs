/*
 * Instance marker for an object that was given no ID, so it carries none.
 */
namespace DALSARIO.Library.Serialization.Core.ObjectDefinitions
{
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
