/*
 * Abstract base for instance definitions; every subclass must implement both Accept forms.
 */
namespace DALSARIO.Library.Serialization.Core.ObjectDefinitions
{
    public abstract class TargetObject : InstanceDefinition
    {
        public abstract void Accept(InstanceDefinitionVisitor visitor);

        public abstract T Accept<T>(InstanceDefinitionVisitor<T> visitor);
    }
}
