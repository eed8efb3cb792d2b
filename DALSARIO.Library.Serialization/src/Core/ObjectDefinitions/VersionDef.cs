/*
 * Object definition for ObjectVersion objects, which ObjectData writes with neither a type nor a
 * version in front of their fields.
 */
using DALSARIO.Library.Serialization.Utilities;

namespace DALSARIO.Library.Serialization.Core.ObjectDefinitions
{
    public class VersionDef : TrueObjectDefinition
    {
        public VersionDef(InstanceDefinition version) : base(version) { }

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
