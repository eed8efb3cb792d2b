/*
 * A running network's name and its node and edge prefixes, all settable.
 */
namespace DALSARIO.Networks.Parameters
{
    public interface IRunningNetwork
    {
        string Name { get; set; }

        string NodePrefix { get; set; }

        string EdgePrefix { get; set; }
    }
}
