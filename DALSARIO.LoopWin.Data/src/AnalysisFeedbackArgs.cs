/*
 * Carries the outcome category and optional message sent through the analysis Feedback event;
 * Description stays null when no text is passed.
 */
using System;

namespace DALSARIO.LoopWin.Data
{
    public class AnalysisFeedbackArgs : EventArgs
    {
        public Type FeedbackType { get; }
        public string Description { get; }

        public AnalysisFeedbackArgs(Type type, string description=null)
        {
            FeedbackType = type;
            Description = description;
        }

        public enum Type
        {
            Fail,
            Warning,
            PumpNValveWarning,
            Success
        }
    }
}
