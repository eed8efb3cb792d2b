namespace DALSARIO.Library.Serialization.Core.ObjectDefinitions
{
    /// <summary>
    /// First appearance of a shared object; later references use this ID.
    /// </summary>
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
