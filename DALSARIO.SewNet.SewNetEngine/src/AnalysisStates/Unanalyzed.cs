/*
 * Starting state before any result: completion yields a new Successful, and the first warning or
 * error yields a new WarningState or ErrorState holding just that item, so callers must keep the
 * returned object. Only a version number is serialized.
 */
using DALSARIO.SewNet.SewNetEngine.AnalysisStates;
using System.IO;

namespace DALSARIO.SewNet.SewNetEngine.AnalysisStates
{
    public class Unanalyzed : AnalysisState
    {
        private const int Version1 = 1;

        public AnalysisState AnalysisCompleted()
        {
            return new Successful();
        }

        public AnalysisState AddWarning(WarningItem message)
        {
            return new WarningState(message);
        }

        public AnalysisState AddError(ErrorItem message)
        {
            return new ErrorState(message);
        }

        public void Serialize(BinaryWriter writer)
        {
            writer.Write(Version1);
        }

        public void Deserialize(BinaryReader reader)
        {
            reader.ReadInt32();//version
        }
    }
}
