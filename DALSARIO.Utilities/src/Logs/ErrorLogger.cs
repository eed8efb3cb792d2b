/*
 * Appends timestamped lines to one error log file. By default the file sits in an application data
 * folder named after the running program's company and product. Logging happens when an
 * ErrorLogger is constructed with an exception or a message. Each write reopens the file, appends
 * one line and closes it again. The output directory is shared with TimerLogger: setting it here
 * also moves TimerLogger's directory. RefreshLog empties the file.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using Microsoft.Win32;
namespace DALSARIO.Utilities.Logs
{
    public class ErrorLogger
    {
        protected static string fname = "error.log";

        public static string OutputFileName
        {
            set
            {
                fname = value;
            }
            get
            {
                return fname;
            }
        }

        /// <summary>
        /// Builds appdata\company\product from the entry assembly's attributes; for example,
        /// company Acme and product Viewer give appdata\Acme\Viewer.
        /// </summary>
        public static string CommonLogFilesDir
        {
            get
            {
                Assembly assembly = Assembly.GetEntryAssembly();

                // GetEntryAssembly can be null when managed code is started from unmanaged code.
                // The main module's file is then loaded instead, and if that throws, the bare
                // application data folder is used.
                if (assembly == null)
                {
                    Process p = Process.GetCurrentProcess();

                    try
                    {
                        assembly = Assembly.LoadFrom(p.MainModule.FileName);
                    }
                    catch
                    {
                        return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                    }
                }

                // Only the first company attribute and the first product attribute are read.
                String company = ((AssemblyCompanyAttribute)assembly.GetCustomAttributes(typeof(AssemblyCompanyAttribute), false)[0]).Company;
                String product = ((AssemblyProductAttribute)assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false)[0]).Product;
                String appdata = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

                return appdata + "\\" + company + "\\" + product;
            }
        }

        /// <summary>
        /// Computed once when the type initializes; after that only the OutputDirectory setter
        /// changes it.
        /// </summary>
        internal static string defaultPath = CommonLogFilesDir;

        public static string OutputDirectory
        {
            set
            {
                // Updating TimerLogger too keeps both loggers writing into the same folder.
                TimerLogger.defaultPath = value;
                defaultPath = value;
            }
            get { return defaultPath; }
        }

        public static string FullFilePath
        {
            get
            {
                return Path.Combine(OutputDirectory, OutputFileName);
            }
        }

        public ErrorLogger(Exception e)
        {
            // e.ToString() already holds the type, message and stack trace, so the type name
            // appears twice in the line.
            Log("<" + DateTime.Now.ToString() + "><" + e.GetType().ToString() + ">: " + e.ToString());
        }

        public ErrorLogger(string e, bool shouldPrint = true)
        {
            // With shouldPrint false the object is built but nothing is written.
            if (shouldPrint)
            {
                Log("<" + DateTime.Now.ToString() + ">: " + e);
            }
        }

        public static void RefreshLog()
        {
            if (!Directory.Exists(defaultPath))
            {
                Directory.CreateDirectory(defaultPath);
            }
            // Opening with append false truncates the file to zero length, or creates it empty if
            // it is absent.
            StreamWriter sw = new StreamWriter(FullFilePath, false);
            sw.Close();
        }


        /// <summary>
        /// Creates the directory if needed, then appends the line, creating the file when absent.
        /// The finally block closes the writer even if the write throws.
        /// </summary>
        private static void Log(string e)
        {
            if (!Directory.Exists(defaultPath))
            {
                Directory.CreateDirectory(defaultPath);
            }
            string path = Path.Combine(defaultPath, fname);

            StreamWriter sw = null;
            try
            {
                if (File.Exists(path))
                {
                    sw = File.AppendText(path);
                }
                else
                {
                    sw = File.CreateText(path);
                }
                sw.WriteLine(e);
            }
            finally
            {
                if (sw != null)
                {
                    sw.Close();
                }
            }
        }


    }
}
