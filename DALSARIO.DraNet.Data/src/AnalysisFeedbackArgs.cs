/*
 * Passes an analysis outcome (fail, H1 warning or success) and an optional description to Feedback
 * subscribers.
 */
using System;

namespace DALSARIO.DraNet.Data;

public class AnalysisFeedbackArgs : EventArgs
{
    public enum Type
    {
        Fail,
        H1Warning,
        Success
    }

    public AnalysisFeedbackArgs(Type type, string? description = null)
    {
        FeedbackType = type;
        Description = description;
    }

    public Type FeedbackType { get; }

    public string? Description { get; }
}
