/*
 * Creates an empty folder under a free numbered name in the system temp folder when constructed,
 * and deletes it on Dispose, so it fits a using block.
 */
using System;
using System.IO;

namespace DALSARIO.Utilities.FileOp
{
    public class TmpFolder : IDisposable
    {
        public string Path { get; }

        public TmpFolder()
        {
            var tmpPath = System.IO.Path.GetTempPath();
            var i = 1L;

            while (true)
            {
                var folderPath = System.IO.Path.Combine(tmpPath, "DALSARIO.tmpFolder" + i);

                if (!Directory.Exists(folderPath))
                {
                    Path = folderPath;

                    Directory.CreateDirectory(Path);
                    break;
                }

                i++;
            }
        }

        public void Dispose()
        {
            DirectoryInfo dir = new DirectoryInfo(Path);
            // The delete is recursive, so files and subfolders placed inside are removed as well.
            dir.Delete(true);
        }
    }
}
