/*
 * Publishes progress through static events shared by the whole process. Throw and ThrowCancelable
 * send a title, two messages and a percentage to Analysing subscribers, and BeforeProcessing
 * announces a start through BeforeAnalyse. ThrowCancelable gives the caller back whatever Cancel
 * value the handlers left on the args. Being static, the events reach every subscriber anywhere in
 * the process.
 */
using System;

namespace DALSARIO.Utilities.ThreadEvent
{
    /* https://wiki.scn.sap.com/wiki/display/Snippets/Callback+using+Events+in+CSharp */

    public class Events
    {
        public delegate void AnalysingHandler(AnalysingEventArgs arg);
        public static event AnalysingHandler Analysing;

        public delegate void StartAnalyseHandler(StartAnalyseEventArgs arg);
        public static event StartAnalyseHandler BeforeAnalyse;

        /// <summary>
        /// None of these methods reads or writes this flag.
        /// </summary>
        public static bool Cancelling = false;

        public static void Throw(string msg1, string msg2, int percentage)
        {
            AnalysingEventArgs args = new AnalysingEventArgs(msg1, msg2, percentage);
            // With no subscribers, the null-conditional call does nothing.
            Analysing?.Invoke(args);
            return;
        }

        public static void Throw(string Title, string msg1, string msg2, int percentage)
        {
            AnalysingEventArgs args = new AnalysingEventArgs(Title, msg1, msg2, percentage);
            Analysing?.Invoke(args);
            return;
        }

        public static bool ThrowCancelable(string msg1, string msg2, int percentage)
        {
            AnalysingEventArgs args = new AnalysingEventArgs(msg1, msg2, percentage);
            Analysing?.Invoke(args);
            // Cancel starts false. Every handler sees the same args object, so the value left by
            // the last handler to run is the one returned.
            return args.Cancel;
        }

        public static bool ThrowCancelable(string Title, string msg1, string msg2, int percentage)
        {
            AnalysingEventArgs args = new AnalysingEventArgs(Title, msg1, msg2, percentage);
            Analysing?.Invoke(args);
            return args.Cancel;
        }

        public static void BeforeProcessing(string Title)
        {
            StartAnalyseEventArgs args = new StartAnalyseEventArgs(Title);
            BeforeAnalyse?.Invoke(args);
            return;
        }
    }

    public sealed class StartAnalyseEventArgs : EventArgs
    {
        /// <summary>
        /// Start and End default to 0.
        /// </summary>
        public StartAnalyseEventArgs(string Title) : this(Title, 0, 0)
        {
        }

        public StartAnalyseEventArgs(string Title, int nStart, int nEnd)
        {
            this.Title = Title;
            this.Start = nStart;
            this.End = nEnd;
        }
        public string Title { get; }
        public int Start { get; }
        public int End { get; }
    }

    /// <summary>
    /// Deriving from CancelEventArgs supplies the Cancel flag that ThrowCancelable reads back.
    /// </summary>
    public sealed class AnalysingEventArgs : System.ComponentModel.CancelEventArgs
    {
        public string Title { get; }
        public string Message1 { get; }
        public string Message2 { get; }

        public int Percentage { get; }

        public AnalysingEventArgs(string title, string message1, string message2, int processpercentage)
        {
            this.Title = title;
            this.Message1 = message1;
            this.Message2 = message2;
            this.Percentage = processpercentage;
        }
        /// <summary>
        /// The title defaults to an empty string.
        /// </summary>
        public AnalysingEventArgs(string message1, string message2, int processpercentage) : this("", message1, message2, processpercentage)
        {
        }
    }

}
