/*
 * Read-only pipe data: its two end nodes' properties and both invert levels.
 */
namespace DataSharing
{
    public interface IPipeProperty<U>
        where U:INodeProperty
    {
        U FromNodeProperty { get; }
        U ToNodeProperty { get; }
        double StartInvertLevel { get; }
        double EndInvertLevel { get; }
    }
}
