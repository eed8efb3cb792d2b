using DALSARIO.Library.Serialization.Core.Types;

namespace DALSARIO.Library.Serialization.Core.ObjectDefinitions
{
    /// <summary>
    /// Header for a version record; it is never followed by another version.
    /// </summary>
    public class VersionDef : TrueObjectDefinition
    {
        public VersionDef(InstanceDefinition instance) : base(instance)
        {
        }

        public override void Accept(ObjectDefinitionVisitor visitor)
        {
            visitor.Visit(this);
        }

        public override T Accept<T>(ObjectDefinitionVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }
    }
}
