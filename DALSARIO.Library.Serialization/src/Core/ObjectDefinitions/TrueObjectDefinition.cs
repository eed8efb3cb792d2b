/*
 * Base for object definitions that wrap an instance marker telling whether the object is
 * unnumbered, newly numbered, or a back-reference.
 */
namespace DALSARIO.Library.Serialization.Core.ObjectDefinitions
{
    public abstract class TrueObjectDefinition : ObjectDefinition, TrueObject
    {
        public abstract void Accept(ObjectDefinitionVisitor visitor);

        public abstract T Accept<T>(ObjectDefinitionVisitor<T> visitor);

        public InstanceDefinition Instance { get; }

        protected TrueObjectDefinition(InstanceDefinition instance)
        {
            Instance = instance;
        }
    }
}
