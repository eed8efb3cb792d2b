/*
 * Instance marker carrying an integer ID, emitted the first time an object that has an ID is
 * written; visitors dispatch on it.
 */
namespace DALSARIO.Library.Serialization.Core.ObjectDefinitions
{
    public class Definition : TargetObject
    {
        public int ID { get; }

        public Definition(int id)
        {
            ID = id;
        }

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
