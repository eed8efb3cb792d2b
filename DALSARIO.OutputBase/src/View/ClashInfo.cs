/*
 * Immutable description of one clash: its ErrorType, mark and branch texts, and the action to run
 * when the entry is clicked.
 */
using System;

namespace DALSARIO.OutputBase.View
{
    public class ClashInfo
    {
        public ClashInfo(ErrorType errorType, string mark, string branch, Action onClick)
        {
            Type = errorType; Mark = mark; Branch = branch; OnClick = onClick;
        }
        public ErrorType Type { get; }
        public string Mark { get; }
        public string Branch { get; }
        public Action OnClick { get; }
    }

}
