using DALSARIO.Communication;

namespace DALSARIO.Protection.Utils
{
    /// <summary>
    /// IDs of the program files that a licence source answers: the app-enum and barred-data IDs are
    /// those of ReadConfig; the MiTS-version file takes the free ID between them.
    /// </summary>
    public static class Files
    {
        public static string AppEnumFunc => ReadConfig.AppEnumExeID;
        public static string BarredDataFunc => ReadConfig.BarredDataInfoExeID;
        public static string MiTSVersionFunc => "d003";
    }
}
