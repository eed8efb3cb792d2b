/*
 * Outcome of unknown status that moves on like Unanalyzed: completion gives a new Successful, a
 * warning gives a new WarningState and an error gives a new ErrorState, each holding just that
 * item. Only a version int is stored, and reading does not check it.
 */
using DALSARIO.SewNet.SewNetEngine.AnalysisStates;
using System.IO;

namespace DALSARIO.SewNet.SewNetEngine.AnalysisStates
{
    public class Unknown : AnalysisState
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
