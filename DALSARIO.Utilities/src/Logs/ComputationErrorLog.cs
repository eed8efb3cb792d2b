/*
 * Writes a framed error block to a named file in the Error subfolder of ErrorLogger's output
 * directory, creating that folder first if it is missing. The caller passes a delegate that writes
 * the body. The body sits between a header and a closing separator. The header is a separator, the
 * current time, the calling assembly's full name and a blank line. Two blank lines follow the
 * closing separator.
 */
using DALSARIO.Utilities.Logs;
using System;
using System.IO;
using System.Reflection;

namespace DALSARIO.Utilities.Logs
{
    public class ComputationErrorLog
    {
        public delegate void ErrContent(StreamWriter sw);

        public static string CompuLogDir
        {
            get
            {
                // The path follows ErrorLogger.OutputDirectory, so setting that directory also
                // moves these files.
                return Path.Combine(ErrorLogger.OutputDirectory, "Error");
            }
        }

        public static void OutputToLog(string logName, ErrContent errCont, bool appendToEnd)
        {
            if (!Directory.Exists(CompuLogDir))
            {
                Directory.CreateDirectory(CompuLogDir);
            }

            // With appendToEnd false the file is overwritten; with true the block is added after
            // any existing content.
            StreamWriter compuLog = new StreamWriter(Path.Combine(CompuLogDir, logName), appendToEnd);

            compuLog.WriteLine("----------------------------------------------------------------------");
            compuLog.WriteLine(DateTime.Now.ToString("F"));
            // GetCallingAssembly names the assembly whose code called OutputToLog, not this
            // utility assembly.
            compuLog.WriteLine(Assembly.GetCallingAssembly().FullName);
            compuLog.WriteLine();

            errCont(compuLog);

            compuLog.WriteLine("----------------------------------------------------------------------");
            compuLog.WriteLine();
            compuLog.WriteLine();

            compuLog.Close();
        }
    }
}
