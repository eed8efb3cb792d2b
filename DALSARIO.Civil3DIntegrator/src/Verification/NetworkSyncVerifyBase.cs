/*
 * Gates a verification run in Civil sync mode on the network mappings being set, and only then
 * runs the check passed in by a subclass. VerifyFunc walks every network group from
 * UtilityParameter and adds an error for each group that lacks a Civil3D network or a DALSARIO
 * running network. If Outputs holds any error at that point, the run stops there. Otherwise the
 * action goes to the inherited Read. Subclasses supply ModuleType, which tags every message, and
 * read the same groups through NetworkGroupInfos.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using DALSARIO.Civil3DIntegrator.Data;
using System.Linq;
using DALSARIO.Civil3DIntegrator.Data.Parameters;

namespace DALSARIO.Civil3DIntegrator.Verification
{
    public abstract partial class NetworkSyncVerifyBase : VerifyBase
    {
        /// <summary>
        /// Source of the sync mode and of the network group list; both VerifyFunc and
        /// NetworkGroupInfos read from it.
        /// </summary>
        protected readonly IUtilityParameter UtilityParameter;

        protected NetworkSyncVerifyBase(IUtilityParameter utilityParameter, Database database, CivilDocument civilDocument) : base(database, civilDocument)
        {
            UtilityParameter = utilityParameter;
        }

        /// <summary>
        /// The setting of values define in a child class
        /// </summary>
        protected abstract CivilEntityType ModuleType { get; }

        /// <summary>
        /// Does nothing outside SyncMode.Civil. A group with both mappings missing adds two errors,
        /// and the loop never stops early, so every unmapped group is reported.
        /// </summary>
        protected void VerifyFunc(Action<Transaction> action)
        {
            if (UtilityParameter.Mode != SyncMode.Civil)
            {
                return;
            }
            foreach (var networkGroupInfo in NetworkGroupInfos)
            {
                // A network object whose Handle still has its default value counts as not defined,
                // the same as a null network.
                if (networkGroupInfo.Civil3DNetwork == null ||
                    networkGroupInfo.Civil3DNetwork.Handle == default(Handle))
                {
                    Outputs.Add(new VerificationOutput()
                    {
                        CivilType = ModuleType,
                        Message = $"One of the {ModuleType} Civil3D network is not defined",
                        Suggestion = $"Define {ModuleType} Civil3D network at {ModuleType} parameter settings, or choose CAD/NoSync mode to proceed",
                        Type = VerificationOutput.Level.Error,
                        VerificationTypeEnum = VerificationTypeEnum.ENetworkMappingNotDefined
                    });
                }

                if (string.IsNullOrEmpty(networkGroupInfo.DALSARIORunningNetwork))
                {
                    Outputs.Add(new VerificationOutput()
                    {
                        CivilType = ModuleType,
                        Message = $"One of the {ModuleType} DALSARIO Running Network is not defined",
                        Suggestion = $"Define {ModuleType} DALSARIO Running Network network at {ModuleType} parameter settings, or choose CAD/NoSync mode to proceed",
                        Type = VerificationOutput.Level.Error,
                        VerificationTypeEnum = VerificationTypeEnum.ENetworkMappingNotDefined
                    });
                }
            }

            // This checks all of Outputs, not just the errors added above, so any error already in
            // the list also stops the action from running.
            if (Outputs.Any(oo => oo.Type == VerificationOutput.Level.Error))
            {
                return;
            }

            Read(action);
        }

        protected IEnumerable<INetworkGroupInfo> NetworkGroupInfos => UtilityParameter.NetworkGroupInfos;
    }
}
