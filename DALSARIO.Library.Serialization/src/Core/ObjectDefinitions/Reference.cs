/*
 * Instance marker pointing back by ID to an object whose data was already written earlier, so that
 * data is not repeated.
 */
namespace DALSARIO.Library.Serialization.Core.ObjectDefinitions
{
    public class Reference : InstanceDefinition
    {
        public int ID { get; }

        public Reference(int id)
        {
            ID = id;
        }

        public void Accept(InstanceDefinitionVisitor visitor)
        {
            visitor.Visit(this);
        }

        public T Accept<T>(InstanceDefinitionVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }
    }
}
