/*
 * Holds two shared string keys, each equal to its own field name.
 */
namespace DALSARIO.MiTS.Common.Data.Rendering
{
    public static class TracingConstants
    {
        public static string OriginalLayerName = "OriginalLayerName";
        public static string TracingEntity = "TracingEntity";
    }
}
