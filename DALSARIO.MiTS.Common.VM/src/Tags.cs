/*
 * Holds one shared string constant, MediaTag, for use across the view-model layer.
 */
namespace DALSARIO.MiTS.Common.VM
{
    public static class Tags
    {
        public const string MediaTag = "http://search.yahoo.com/mrss/";
    }
}
