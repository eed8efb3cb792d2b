/*
 * Static helpers for file system chores: emptying, recursively renaming, copying and deleting
 * files, classifying a path's drive, and picking a single file or a free file name. RenameAll,
 * both CopyAll overloads and CopyDirectory walk the tree depth first, handling one folder's files
 * before descending into its subfolders. No state is kept between calls. Failures are handled
 * differently per method: some swallow exceptions, CopyAll returns the paths that failed, the Try
 * methods return a bool, and the rest let exceptions propagate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace DALSARIO.Utilities.FileOp
{
    public static class DirFileUtil
    {
        public static void ClearDir(string dir)
        {
            if (Directory.Exists(dir))
            {
                // Recursive delete removes all contents first, so after CreateDirectory the folder
                // exists and is empty.
                Directory.Delete(dir,true);
            }
            Directory.CreateDirectory(dir);
        }
        /// <summary>
        /// Folders are unafected, only rename the files included in the folders.
        /// </summary>
        /// <param name="baseDirectory"></param>
        /// <param name="from"></param>
        /// <param name="to"></param>
        public static void RenameAll(DirectoryInfo baseDirectory, string from, string to)
        {
            // Each recursion level has its own catch, so an IOException ends work in that folder
            // and its not yet visited subfolders, while the parent carries on with its next
            // subfolder.
            try
            {
                foreach (var file in baseDirectory.GetFiles())
                {
                    // Only the name without extension is matched and replaced, every occurrence:
                    // with from "a" and to "b", "data.tar" becomes "dbtb.tar".
                    if (Path.GetFileNameWithoutExtension(file.Name).Contains(from))
                    {
                        string newFile = Path.Combine(Path.GetDirectoryName(file.FullName),
                            Path.GetFileNameWithoutExtension(file.Name).Replace(from, to) + Path.GetExtension(file.Name));
                        File.Move(file.FullName, newFile);
                    }
                }

                // Subfolders are visited after this folder's files, and their own names are left
                // unchanged.
                foreach (var dir in baseDirectory.GetDirectories())
                {
                    RenameAll(dir, from, to);
                }
            }
            catch (IOException)
            {
            }
        }

        public static DriveType GetPathDriveType(string path)
        {
            // A path starting with two backslashes is treated as a UNC share and classified as
            // Network without querying any drive.
            if (path.StartsWith(@"\\"))
            {
                return DriveType.Network;
            }

            // Drive roots are matched by case-insensitive prefix, so "c:\data" matches root "C:\";
            // a relative path matches none and yields Unknown.
            var rootPath = DriveInfo.GetDrives().Where(i => path.StartsWith(i.Name, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
            if (rootPath == null)
            {
                return DriveType.Unknown;
            }

            return rootPath.DriveType;
        }

        /// <summary>
        /// This function delete only top level files.
        /// If you also want to delete recursive files,
        /// please pass 'SearchOption.AllDirectories' as parameter
        /// to 'EnumerateFiles()' enumerable with 'FileInfo'
        /// collection reference type.
        /// </summary>
        /// <param name="dirPath">Directory path</param>
        /// <param name="deletedExtensions">Deleted file extensions. e.g., '.txt', '.png', etc.</param>
        public static void Delete(string dirPath, params string[] deletedExtensions)
        {
            foreach (FileInfo f in GetFiles(dirPath, deletedExtensions))
            {
                // A failing file is skipped silently, so the others are still attempted.
                try
                {
                    // Resetting attributes to Normal clears read-only, which would otherwise make
                    // File.Delete fail.
                    f.Attributes = FileAttributes.Normal;
                    File.Delete(f.FullName);
                }
                catch
                {
                }
            }
        }

        private static List<FileInfo> GetFiles(string path, params string[] extensions)
        {
            List<FileInfo> list = new List<FileInfo>();
            foreach (string ext in extensions)
            {
                // The "*" + ext pattern can also match longer extensions on Windows (for example
                // "*.htm" finding ".html"), so the filter keeps only exact, case-insensitive
                // matches. A repeated extension adds the same files twice.
                list.AddRange(new DirectoryInfo(path).GetFiles("*" + ext).Where(p =>
                 p.Extension.Equals(ext, StringComparison.CurrentCultureIgnoreCase)).ToArray());
            }
            return list;
        }

        public static List<string> CopyAll(DirectoryInfo source, DirectoryInfo target, string excludedExtension = null)
        {
            List<string> exptFiles = new List<string>();

            // A null extension means nothing is excluded; an empty list is passed on.
            if (excludedExtension != null)
            {
                exptFiles.Add(excludedExtension);
            }

            return CopyAll(source, target, exptFiles);
        }

        public static List<string> CopyAll(DirectoryInfo source, DirectoryInfo target, List<string> excludedExtensions)
        {
            List<string> filesFailedToCopy = new List<string>();
            try
            {
                if (Directory.Exists(target.FullName) == false)
                {
                    Directory.CreateDirectory(target.FullName);
                }

                //Copy all the files
                foreach (FileInfo fi in source.GetFiles())
                {
                    try
                    {
                        // List.Contains compares case-sensitively and needs the leading dot:
                        // ".txt" excludes "a.txt" but not "a.TXT" or "a.txt" given as "txt".
                        if (excludedExtensions!=null&&excludedExtensions.Contains(fi.Extension))
                        {
                            continue;
                        }
                        fi.CopyTo(Path.Combine(target.ToString(), fi.Name), true);
                    }
                    catch (Exception)
                    {
                        // A failed copy is recorded by its full source path instead of stopping
                        // the loop.
                        filesFailedToCopy.Add(fi.FullName);
                    }
                }

                //Copy all the sub-directories by recursively calling this same routine
                foreach (DirectoryInfo diSourceSubDir in source.GetDirectories())
                {
                    // CreateSubdirectory reuses an existing folder, and the recursive call's
                    // failures are merged into this list.
                    DirectoryInfo nextTargetSubDir = target.CreateSubdirectory(diSourceSubDir.Name);
                    filesFailedToCopy.AddRange( CopyAll(diSourceSubDir, nextTargetSubDir, excludedExtensions));
                }
            }
            catch (IOException)
            {
                // Only IOException from listing the source or creating folders lands here, and it
                // records the source folder itself; other exception types propagate to the caller.
                filesFailedToCopy.Add(source.FullName);
            }

            return filesFailedToCopy;
        }

        /// <summary>
        /// Unlike CopyAll, nothing is caught, so the first failure aborts and leaves a partially
        /// copied tree.
        /// </summary>
        public static void CopyDirectory(string sourceDir, string destinationDir)
        {
            // 创建目标文件夹
            Directory.CreateDirectory(destinationDir);

            // 复制所有文件到目标文件夹中
            foreach (string file in Directory.GetFiles(sourceDir))
            {
                string fileName = Path.GetFileName(file);
                string destinationFile = Path.Combine(destinationDir, fileName);
                File.Copy(file, destinationFile, true); // 使用 true 覆盖目标文件夹中的同名文件
            }

            // 递归复制子目录
            foreach (string subDir in Directory.GetDirectories(sourceDir))
            {
                string dirName = Path.GetFileName(subDir);
                string destinationSubDir = Path.Combine(destinationDir, dirName);
                CopyDirectory(subDir, destinationSubDir);
            }
        }

        /// <summary>
        /// it is usd to get the file path of the given extension in some dir. If the dir just has one such file, return it; otherwise, get the
        /// file with the same name of the file dir;
        /// </summary>
        /// <param name="currDir"></param>
        /// <returns></returns>
        public static string GetASingleFile(string currDir,string fileExtension)
        {
            var dir = new DirectoryInfo(currDir);
            // fileExtension is used as a search pattern, so it must carry its own wildcard, such
            // as "*.xml".
            var files = dir.GetFiles(fileExtension);
            if (files.Length==0)
            {
                throw new FileNotFoundException("A file of the extension "+ fileExtension+ " cannot be found!");
            }
            else if (files.Length==1)
            {
                return files[0].FullName;
            }
            else
            {
                // Among several matches, the one whose name equals the folder's name,
                // case-sensitively, wins: in folder "Proj" holding Proj.xml and other.xml,
                // Proj.xml is returned.
                foreach (var file in files)
                {
                    if (System.IO.Path.GetFileNameWithoutExtension(file.Name).Equals(dir.Name))
                    {
                        return file.FullName;
                    }
                }

                throw new FileNotFoundException("Multiple file with the extension " + fileExtension + " !");

            }
        }

        public static string GetValidFileName(string fullpath, string format, int limit)
        {
            // A free path is returned unchanged; otherwise a counter formatted with format is
            // appended before the extension.
            if (!File.Exists(fullpath)) return fullpath;
            string dir = System.IO.Path.GetDirectoryName(fullpath);
            string name = System.IO.Path.GetFileNameWithoutExtension(fullpath);
            string ext = System.IO.Path.GetExtension(fullpath);
            // Example: "out\log.txt" with format "D2", limit 3, where log.txt and log01.txt exist,
            // returns "out\log02.txt". A limit below 1 throws at once. Only files are checked, not
            // folders of the same name.
            for (int i = 1; i <= limit; i++)
            {
                string newName = name + i.ToString(format) + ext;
                newName = System.IO.Path.Combine(dir, newName);
                if (!File.Exists(newName))
                {
                    return newName;
                }
            }
            // could not find a valid name
            throw new InvalidOperationException("Cannot propose a valid filename as the loop count is over the limit.");
        }


        public static bool TryCopyFile(string sourceFileName, string destinationFileName, bool overwrite)
        {
            try
            {
                File.Copy(sourceFileName, destinationFileName, overwrite);
                // Success means the destination exists after the copy; any exception gives false.
                return File.Exists(destinationFileName);
            }
            catch
            {
                
            }
            return false;
        }

        public static bool TryDeleteFile(string sourceFileName)
        {
            try
            {
                File.Delete(sourceFileName);
                // File.Delete does not throw for a missing file, so a path that never existed also
                // returns true.
                return !File.Exists(sourceFileName);
            }
            catch
            {

            }
            return false;
        }
    }
}
