using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DALSARIO.Communication
{
    /// <summary>
    /// The hardlock IDs to bar, one per line in two text files beside this assembly:
    /// MissingDongles.txt (keys reported lost, always barred) and ObsoletingDongles.txt (keys barred
    /// when the program's files are not fresh). A missing file lists no key.
    /// </summary>
    internal static class BarredListManager
    {
        public static List<string> GetMissingDongles()
        {
            return ReadList("MissingDongles.txt");
        }

        public static bool IsObsoleting(string hardlockID)
        {
            return ReadList("ObsoletingDongles.txt").Contains(hardlockID);
        }

        private static List<string> ReadList(string fileName)
        {
            var path = Path.Combine(Path.GetDirectoryName(typeof(BarredListManager).Assembly.Location), fileName);
            if (!File.Exists(path))
                return new List<string>();
            return File.ReadAllLines(path).Select(line => line.Trim()).Where(line => line.Length > 0).ToList();
        }
    }
}
