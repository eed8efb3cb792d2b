/*
 * Outcome with one or more warnings and no errors: more warnings join the set in place and
 * completion keeps the state. The first error replaces it with a new ErrorState that holds only
 * that error, so the warnings are not carried over. Serialization writes version 1, the warning
 * count and each warning as an int.
 */
using DALSARIO.SewNet.SewNetEngine.AnalysisStates;
using System.Collections.Generic;
using System.IO;

namespace DALSARIO.SewNet.SewNetEngine.AnalysisStates
{
    public class WarningState : AnalysisState
    {
        private const int Version1 = 1;

        public ISet<WarningItem> Warnings { get; private set; }

        public WarningState()
        {
            // The parameterless constructor creates an empty set, so a deserialized instance
            // always has a set to fill.
            Warnings = new HashSet<WarningItem>();
        }

        public WarningState(WarningItem warning)
            : this()
        {
            Warnings.Add(warning);
        }

        public AnalysisState AnalysisCompleted()
        {
            return this;
        }

        public AnalysisState AddWarning(WarningItem message)
        {
            Warnings.Add(message);
            return this;
        }

        public AnalysisState AddError(ErrorItem message)
        {
            return new ErrorState(message);
        }

        public void Serialize(BinaryWriter writer)
        {
            writer.Write(Version1);
            writer.Write(Warnings.Count);
            foreach (var item in Warnings)
            {
                writer.Write((int)item);
            }
        }

        public void Deserialize(BinaryReader reader)
        {
            var version = reader.ReadInt32();
            if (version == Version1)
            {
                Deserialize1(reader);
                return;
            }

            throw new Utilities.SerializeVersionNotFound(version);
        }

        private void Deserialize1(BinaryReader reader)
        {
            var count = reader.ReadInt32();
            // Clearing first makes reading replace, rather than merge with, any warnings already
            // held; repeated ints in the stream collapse into one entry.
            Warnings.Clear();

            for (int i = 0; i < count; i++)
            {
                Warnings.Add((WarningItem)reader.ReadInt32());
            }
        }
    }
}
