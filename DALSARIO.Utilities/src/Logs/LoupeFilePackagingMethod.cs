/*
 * Packages Loupe sessions into a file, keeping only sessions of one product that recorded errors
 * or critical messages. Package asks the path provider for a destination on every call. It skips
 * packaging when the path is null or lies on a drive that is neither fixed nor removable.
 * Otherwise it passes FilterSession to the packager as the session selector.
 */
using System;
using System.IO;
using Gibraltar.Agent;
using DALSARIO.Utilities.FileOp;

namespace DALSARIO.Utilities.Logs
{
    public class LoupeFilePackagingMethod : IPackagingMethod
    {
        /// <summary>
        /// the name of the application the packager will use
        /// </summary>
        private readonly string applicationName;

        /// <summary>
        /// the name of the product to generate a package for
        /// </summary>
        private readonly string productName;

        /// <summary>
        /// 异常日志文件保存路径
        /// </summary>
        private readonly Func<string> fileSavePathProvider;

        /// <summary>
        /// Sessions that ended before this date are left out; change it before calling Package.
        /// </summary>
        public DateTime StartIncludedDate { get; set; } = new DateTime(2010, 01, 01);

        /// <summary>
        /// applicationName is passed on to the Packager as null.
        /// </summary>
        public LoupeFilePackagingMethod(string productName, Func<string> fileSavePathProvider)
            : this(productName, null, fileSavePathProvider)
        {
        }

        public LoupeFilePackagingMethod(
            string productName,
            string applicationName,
            Func<string> fileSavePathProvider
            )
        {
            this.productName = productName;
            this.applicationName = applicationName;
            this.fileSavePathProvider = fileSavePathProvider;
        }

        public void Package()
        {
            using (var packager = new Packager(this.productName, this.applicationName))
            {
                var filePath = this.fileSavePathProvider();
                // Returning inside the using block still disposes the packager.
                if (filePath == null) { return; }

                var drvType = DirFileUtil.GetPathDriveType(filePath);
                // Other drive types, such as network or optical drives, produce no file and no
                // error.
                if (drvType == System.IO.DriveType.Fixed || drvType == System.IO.DriveType.Removable)
                {
                    packager.SendToFile(this.FilterSession, false, filePath);
                }
            }
        }

        private bool FilterSession(SessionSummary summary)
        {
            // The DateTime has an unspecified kind, so converting it to an offset treats it as
            // local time.
            if (summary.EndDateTime < new DateTimeOffset(this.StartIncludedDate))
            {
                return false;
            }

            // Matches the session's Application against productName, not applicationName. A
            // session with zero critical and zero error messages is excluded even if it is recent
            // enough.
            if (summary.Application == this.productName
               && (summary.CriticalCount != 0 || summary.ErrorCount != 0))
            {
                return true;
            }
            return false;
        }
    }
}
