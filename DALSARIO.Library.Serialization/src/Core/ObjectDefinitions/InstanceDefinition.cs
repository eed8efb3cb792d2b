/*
 * Visitor contracts over the instance part of a definition: a new Definition, a Reference to an
 * ID, or a SoleInstance. Both a void form and a form returning T exist.
 */
namespace DALSARIO.Library.Serialization.Core.ObjectDefinitions
{
    public interface InstanceDefinition
    {
        void Accept(InstanceDefinitionVisitor visitor);
        T Accept<T>(InstanceDefinitionVisitor<T> visitor);
    }
    public interface InstanceDefinitionVisitor
    {
        void Visit(Definition def);

        void Visit(Reference reff);

        void Visit(SoleInstance inst);
    }

    public interface InstanceDefinitionVisitor<T>
    {
        T Visit(Definition def);

        T Visit(Reference reff);

        T Visit(SoleInstance inst);
    }
}
