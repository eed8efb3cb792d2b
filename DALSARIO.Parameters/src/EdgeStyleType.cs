/*
 * Lists the edge style choices: free, none or sharp.
 */
namespace DALSARIO.Parameters
{
    public enum EdgeStyleType
    {
        Free,
        None,
        Sharp
    }
}
