using ICSharpCode.SharpZipLib.Zip;
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
namespace DALSARIO.Utilities
{
    /// <summary>
    /// Zip utilities for MSMA
    /// </summary>
    public static class MSZipUtil
    {
        /// <summary>
        /// true if zipFile has a file with extension ProjExt else false - filters out future versions of GP5 machines that have external quote engines
        /// </summary>
        /// <param name="zipFile"></param>
        /// <param name="ProjExt"></param>
        /// <returns></returns>
        public static bool isZipProject(string zipFile, string ProjExt)
        {
            // Only a ".zip" extension, in any case and ignoring dots, is opened; any other file
            // returns false without being read.
            if (Path.GetExtension(zipFile).ToLower().Trim('.') == "zip")
            {
                bool ret = false;
                ICSharpCode.SharpZipLib.Zip.ZipFile z = new ICSharpCode.SharpZipLib.Zip.ZipFile(zipFile);
                if (z != null)
                {
                    try
                    {
                        foreach (ZipEntry theEntry in z)
                            if (theEntry.IsFile)
                            {
                                // Matches the extension anywhere after the first character of the
                                // entry name, so "a.proj.bak" also counts; an entry name starting
                                // with the dot does not.
                                if (theEntry.Name.IndexOf("." + ProjExt) > 0)
                                {
                                    ret = true;
                                    break;
                                }
                            }
                    }
                    finally
                    {
                        // Closing in finally releases the file handle even when enumerating a
                        // damaged archive throws.
                        z.Close();
                    }
                }
                return (ret);
            }
            else
                return false;
        }
        /// <summary>
        /// Unzips the zip file into the destination folder
        /// </summary>
        /// <param name="zipFile"></param>
        /// <param name="rootDest"></param>

        public static void Unzip(string zipFile, string rootDest)
        {
            // Throws if any extracted file already exists in rootDest; existing files are never
            // overwritten.
            System.IO.Compression.ZipFile.ExtractToDirectory(zipFile, rootDest);
        }
        /// <summary>
        /// Gets entry name
        /// </summary>
        /// <param name="names"></param>
        /// <param name="sourceFolder"></param>
        /// <param name="includeBaseName"></param>
        /// <returns></returns>
        private static string[] GetEntryNames(string[] names, string sourceFolder,
                              bool includeBaseName)
        {
            // Null or empty input gives an empty array rather than an exception.
            if (names == null || names.Length == 0)
                return new string[0];
            // With the base name included, the prefix stripped is the parent folder, so entries
            // keep the source folder name, e.g. "C:\p\proj\a.txt" becomes "proj\a.txt".
            if (includeBaseName)
                sourceFolder = Path.GetDirectoryName(sourceFolder);
            int length = string.IsNullOrEmpty(sourceFolder) ? 0 : sourceFolder.Length;
            // Adds one to the prefix length to drop the separator after the folder, e.g. "C:\p"
            // (4) strips 5 characters from "C:\p\a.txt" to give "a.txt".
            if (length > 0 && sourceFolder != null && sourceFolder[length - 1] != Path.DirectorySeparatorChar &&
                    sourceFolder[length - 1] != Path.AltDirectorySeparatorChar)
                length++;
            var result = new string[names.Length];
            for (int i = 0; i < names.Length; i++)
                result[i] = names[i].Substring(length);
            return result;
        }
        /// <summary>
        /// Creates zip file
        /// </summary>
        /// <param name="sourceDirectoryName"></param>
        /// <param name="destinationArchiveFileName"></param>
        public static void CreateFromDirectory(string sourceDirectoryName, 
                                                     string destinationArchiveFileName)
        {
            // Every file is accepted by the filter; only the archive itself is still skipped.
            CreateFromDirectory(sourceDirectoryName, destinationArchiveFileName, f => true);
        }

        public static void CreateFromDirectory(string sourceDirectoryName, 
                                               string destinationArchiveFileName, 
                                               Predicate<string> filter)
        {
           // Defaults to fastest compression, base folder kept in entry names, and UTF-8 entry
           // names.
           CreateFromDirectory(sourceDirectoryName, destinationArchiveFileName, CompressionLevel.Fastest, true, Encoding.UTF8, filter);
        }
        /// <summary>
        /// iterates through the folder to all files including ones in the sub folder
        /// adds them to the list in the constructor of the ZipArchive
        ///
        /// If filter returns true the fill will be added to the collection, if it returns false during the enumerationn it will ignored and not added to the zip file; value true will be returned forng the filter.
        /// The array returned from filter method ccan be overriden to filter out unwanted files from being compressed include the zipFile as you do not wabt this in teh zipFile
        /// </summary>
        /// <param name="sourceDirectoryName"></param>
        /// <param name="destinationArchiveFileName"></param>
        /// <param name="includeBaseDirectory"></param>
        /// <param name="entryNameEncoding"></param>
        /// <param name="filter"></param>
        
        public static void CreateFromDirectory(string sourceDirectoryName, 
                                               string destinationArchiveFileName, 
                                               CompressionLevel compressionLevel, 
                                               bool includeBaseDirectory, 
                                               
                                               Encoding entryNameEncoding, 
                                               Predicate<string> filter)
        {
            if (string.IsNullOrEmpty(sourceDirectoryName))
                throw new ArgumentNullException(nameof(sourceDirectoryName));
            if (string.IsNullOrEmpty(destinationArchiveFileName))
                throw new ArgumentNullException(nameof(destinationArchiveFileName));
            // The file list is taken before the archive is created, so a new archive inside the
            // source folder is not in it, but an older one with the same name is.
            string[] files = Directory.GetFiles(sourceDirectoryName, "*", SearchOption.AllDirectories);
            // entryNames is index-aligned with files; both arrays must keep the same order.
            string[] entryNames = GetEntryNames(files, sourceDirectoryName, includeBaseDirectory);
            using (FileStream zipFileStream =
             new FileStream(destinationArchiveFileName, FileMode.Create))
            {
                using (ZipArchive archive = 
                new ZipArchive(zipFileStream, ZipArchiveMode.Create))
                {
                    for (int i = 0; i < files.Length; i++)
                    {
                        // Skips the archive by exact string comparison only, so a differently
                        // written path to the same file is not excluded.
                        if (filter(files[i]) && files[i] != destinationArchiveFileName)
                        archive.CreateEntryFromFile(files[i], entryNames[i], compressionLevel);
                    }
                }
            }
        }
    }
}
