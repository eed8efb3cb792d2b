namespace DALSARIO.Library.Serialization.Core.ObjectDefinitions
{
    /// <summary>
    /// Base for headers that carry how the instance is stored.
    /// </summary>
    public abstract class TrueObjectDefinition : TrueObject
    {
        public InstanceDefinition Instance { get; }

        protected TrueObjectDefinition(InstanceDefinition instance)
        {
            Instance = instance;
        }

        public abstract void Accept(ObjectDefinitionVisitor visitor);

        public abstract T Accept<T>(ObjectDefinitionVisitor<T> visitor);
    }
}
