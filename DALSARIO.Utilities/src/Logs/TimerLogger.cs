/*
 * Appends timestamped lines to a timing log, using the same storage scheme as ErrorLogger. It has
 * a static-only API and a private constructor, so no instance is ever made. By default its
 * directory is appdata\company\product for the running program. That directory is shared with
 * ErrorLogger, because the setter here updates both. Each WriteLine prefixes the current time and
 * then reopens the file, appends and closes it.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using Microsoft.Win32;
namespace DALSARIO.Utilities.Logs
{
    public class TimerLogger
    {
        private TimerLogger() 
        {

        }

        protected static string fname = "timer.log";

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
        /// Uses the same lookup as ErrorLogger.CommonLogFilesDir: the entry assembly, or else the
        /// main module's file, or else the bare application data folder.
        /// </summary>
        public static string CommonLogFilesDir
        {
            get
            {
                Assembly assembly = Assembly.GetEntryAssembly();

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

                String company = ((AssemblyCompanyAttribute)assembly.GetCustomAttributes(typeof(AssemblyCompanyAttribute), false)[0]).Company;
                String product = ((AssemblyProductAttribute)assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false)[0]).Product;
                String appdata = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

                return appdata + "\\" + company + "\\" + product;
            }
        }

        /// <summary>
        /// Computed once at type initialization and replaced only through OutputDirectory.
        /// </summary>
        internal static string defaultPath = CommonLogFilesDir;

        public static string OutputDirectory
        {
            set
            {
                // Updating ErrorLogger as well keeps both logs in the same folder.
                ErrorLogger.defaultPath = value;
                defaultPath = value;
            }
            get
            {
                return defaultPath;
            }
        }

        public static string FullFilePath
        {
            get
            {
                // Joins the parts with a backslash; Log builds the same path with Path.Combine.
                return OutputDirectory + "\\" + OutputFileName;
            }
        }

        public static void WriteLine(string str)
        {
            // For example, WriteLine("load") appends "<current time>: load".
            Log("<" + DateTime.Now.ToString() + ">: " + str);
        }

        public static void RefreshLog()
        {
            if (!Directory.Exists(defaultPath))
            {
                Directory.CreateDirectory(defaultPath);
            }
            // Opening with append false truncates the file, or creates it empty if it is absent.
            StreamWriter sw = new StreamWriter(FullFilePath, false);
            sw.Close();
        }


        /// <summary>
        /// Creates the directory if needed and appends one line, creating the file when absent. The
        /// finally block closes the writer even if the write throws.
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
