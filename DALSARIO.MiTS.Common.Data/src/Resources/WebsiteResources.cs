/*
 * Holds three web address strings as public static fields, which any code can read or reassign.
 */
namespace DALSARIO.MiTS.Common.Data.Resources
{
    public static class WebsiteResources
    {
        public static string stringTauDEM = "https://hydrology.usu.edu/taudem/taudem5";
        public static string DALSARIO100 = "http://vendor-site.example";
        public static string YOUTUBE = "https://www.youtube.com";
    }
}
