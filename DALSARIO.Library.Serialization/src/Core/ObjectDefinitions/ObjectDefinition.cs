/*
 * Visitor contracts over the kind of object definition: type, version, plain object or null.
 * ObjectReader uses the void form, and the binary header writer uses the form that returns a
 * result.
 */
namespace DALSARIO.Library.Serialization.Core.ObjectDefinitions
{
    public interface ObjectDefinition
    {
        void Accept(ObjectDefinitionVisitor visitor);

        T Accept<T>(ObjectDefinitionVisitor<T> visitor);
    }

    public interface ObjectDefinitionVisitor
    {
        void Visit(TypeDef type);

        void Visit(ObjectDef obj);

        void Visit(VersionDef obj);

        void Visit(NullDef nul);
    }

    public interface ObjectDefinitionVisitor<T>
    {
        T Visit(TypeDef type);

        T Visit(ObjectDef obj);

        T Visit(VersionDef obj);

        T Visit(NullDef nul);
    }
}
