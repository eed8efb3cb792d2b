namespace DALSARIO.MiTS.Common.Data.Attributes;

/// <summary>
/// Marks the position of a property in its type's saved layout.
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public sealed class SerializationOrderAttribute : Attribute
{
    public SerializationOrderAttribute(int order)
    {
        Order = order;
    }

    public int Order { get; }
}
