/*
 * Exception whose parameterless constructor sets the fixed message "Analysis failure".
 */
using System;

namespace DALSARIO.SewNet.SewNetEngine
{
    public class SewerAnalysisException : Exception
    {
        public SewerAnalysisException() : base("Analysis failure") { }
    }
}
