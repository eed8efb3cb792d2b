/*
 * Reads named script text embedded as resources of this assembly.
 */
namespace RenderFormats.Resources
{
    internal static class ResourcesEx
    {
        private const string ResorcePath = "RenderFormats.Resources";

        internal static string GetJavaScript(string scriptname)
        {
            // The lookup is anchored on this class's assembly and its fixed namespace prefix; the
            // script name picks the resource inside it.
            return VectorDraw.Serialize.vdResourceManager.GetResourceText(typeof(ResourcesEx), scriptname, ResorcePath, "", false);
        }
    }
}
