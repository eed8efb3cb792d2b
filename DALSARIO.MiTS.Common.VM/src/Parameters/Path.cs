/*
 * Holds a file path together with the file-dialog filter used to pick it. ToString returns the
 * path, so displays show the path text.
 */
namespace DALSARIO.MiTS.Common.VM.Parameters
{
    public class Path
    {
        public string FullPath { get; set; }
        public string Filter { get; set; }

        public Path(string path)
        {
            FullPath = path;
            Filter = string.Empty;
        }

        public override string ToString()
        {
            return FullPath;
        }
    }
}
