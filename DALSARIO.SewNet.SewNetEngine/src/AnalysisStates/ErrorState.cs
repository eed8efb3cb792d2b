/*
 * Final error outcome holding a set of distinct errors: further errors are added in place,
 * warnings are ignored and completion leaves it unchanged. It writes a version number, the error
 * count and each error as an int. Reading accepts both the older single-error layout and the
 * current counted one.
 */
using DALSARIO.SewNet.SewNetEngine.AnalysisStates;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DALSARIO.SewNet.SewNetEngine.AnalysisStates
{
    public class ErrorState : AnalysisState
    {
        /// <summary>
        /// The Version1 layout is one error int with no count; Serialize writes only the Version2
        /// layout, which puts a count first.
        /// </summary>
        private const int Version1 = 1;
        private const int Version2 = 2;

        public ISet<ErrorItem> Errors { get; private set; }

        [Obsolete("Reflection only")]
        public ErrorState() { }

        public ErrorState(ErrorItem error)
        {
            Errors = new HashSet<ErrorItem>() { error };
        }

        public AnalysisState AnalysisCompleted()
        {
            return this;
        }

        /// <summary>
        /// Once an error exists, warnings are dropped and the state keeps reporting only errors.
        /// </summary>
        public AnalysisState AddWarning(WarningItem message)
        {
            return this;
        }

        public AnalysisState AddError(ErrorItem message)
        {
            // Adding an error already in the set has no effect, so it is stored and counted once.
            Errors.Add(message);
            return this;
        }

        public void Serialize(BinaryWriter writer)
        {
            writer.Write(Version2);

            writer.Write(Errors.Count);
            foreach (var err in Errors)
                writer.Write((int)err);
        }

        public void Deserialize(BinaryReader reader)
        {
            var version = reader.ReadInt32();
            switch (version)
            {
                case Version1:
                    Deserialize1(reader);
                    break;
                case Version2:
                    Deserialize2(reader);
                    break;
                default:
                    // Any other version number stops reading with this exception and leaves Errors
                    // as it was.
                    throw new Utilities.SerializeVersionNotFound(version);
            }
        }

        private void Deserialize1(BinaryReader reader)
        {
            Errors = new HashSet<ErrorItem>() { (ErrorItem)reader.ReadInt32() };
        }

        private void Deserialize2(BinaryReader reader)
        {
            var count = reader.ReadInt32();
            Errors = new HashSet<ErrorItem>();
            for (int i = 0; i < count; i++)
                Errors.Add((ErrorItem)reader.ReadInt32());
        }
    }
}
