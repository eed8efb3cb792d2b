using System;

namespace DALSARIO.Library.Serialization.Utilities
{
    /// <summary>
    /// Attribute for low-level serializable objects that need special handling for equality checks inside other objects.
    /// </summary>
    public class SelfDefinedEqualityAttribute : Attribute {}
}
