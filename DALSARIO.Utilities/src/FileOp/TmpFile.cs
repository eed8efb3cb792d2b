/*
 * Creates an empty temporary file under a free numbered name in the system temp folder when
 * constructed, and deletes it on Dispose, so it fits a using block.
 */
using System;
using System.IO;

namespace DALSARIO.Utilities.FileOp
{
    public class TmpFile : IDisposable
    {
        public string Path { get; }

        public TmpFile()
            : this("") {}

        public TmpFile(string ext)
        {
            var tmpPath = System.IO.Path.GetTempPath();
            var i = 1L;

            while (true)
            {
                // Counts up from 1 until a name is free; with ext ".txt" the first name tried is
                // DALSARIO.tmpFile1.txt.
                var filePath = System.IO.Path.Combine(tmpPath, "DALSARIO.tmpFile" + i + ext);

                if (!File.Exists(filePath))
                {
                    Path = filePath;
                    using (File.Create(Path)) {}

                    break;
                }

                i++;
            }
        }

        public void Dispose()
        {
            File.Delete(Path);
        }
    }
}
