namespace DALSARIO.Library.Serialization.Core.ObjectDefinitions
{
    /// <summary>
    /// First occurrence of a shared object, carrying the ID later references use.
    /// </summary>
    public class Definition : InstanceDefinition
    {
        public int ID { get; }

        public Definition(int id)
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
