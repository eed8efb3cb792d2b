/*
 * State for an analysis that finished with no problems: completing again keeps it, while any later
 * warning or error throws InvalidOperationException instead of changing the outcome. It serializes
 * only a version number.
 */
using DALSARIO.SewNet.SewNetEngine.AnalysisStates;
using System;
using System.IO;

namespace DALSARIO.SewNet.SewNetEngine.AnalysisStates
{
    public class Successful : AnalysisState
    {
        private const int Version1 = 1;

        public AnalysisState AnalysisCompleted()
        {
            return this;
        }

        public AnalysisState AddWarning(WarningItem message)
        {
            throw new InvalidOperationException("Result already marked as successful.");
        }

        public AnalysisState AddError(ErrorItem message)
        {
            throw new InvalidOperationException("Result already marked as successful.");
        }
        public void Serialize(BinaryWriter writer)
        {
            writer.Write(Version1);
        }

        public void Deserialize(BinaryReader reader)
        {
            // The version is read to move the stream past it but is not checked.
            reader.ReadInt32();//version
        }
    }
}
