/*
 * Checks each Civil3D pipe network before its data is sent to DALSARIO. For one network group it
 * runs, in a fixed order, a catalog corruption check (only when material coefficients are synced),
 * a pipe type mapping check, an orphan structure check, a pipe end connection check and a check of
 * each pipe. Each pipe is checked against its part family and part size, then against the group's
 * pipe material mapping, and only then passed to the abstract SinglePipeVerificationWithDALSARIO.
 * Failures are added to the shared Outputs list rather than thrown, and no step stops the next
 * one, so one run gathers every problem it finds. IndividualVerify lets subclasses add checks at
 * the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;
using DALSARIO.Civil3DIntegrator.Data;
using DALSARIO.Civil3DIntegrator.Data.Parameters;
using DALSARIO.Civil3DIntegrator.Extensions;
using DALSARIO.Networks.Data;

namespace DALSARIO.Civil3DIntegrator.Verification
{
    /// <summary>
    /// PM is the pipe mapping type that the network groups hold; E and N are the edge and node
    /// types of the DALSARIO network container.
    /// </summary>
    public abstract class SyncToDALSARIOVerify<PM, E, N> : SyncToDALSARIOVerifyBase<E, N>
        where PM : PipeMapping
        where E : IEdge<N>
        where N : INode
    {
        #region Constructors

        protected SyncToDALSARIOVerify(INetworkContainer<E, N> networkContainer, IUtilityParameter utilityParameter, Database database, CivilDocument civilDocument) : base(networkContainer, utilityParameter, database, civilDocument)
        {
        }

        #endregion Constructors

        /// <summary>
        /// Called once per network group from the Verify of the base class, inside the transaction
        /// opened by VerifyFunc.
        /// </summary>
        protected override void VerifySingleNetwork(Transaction ts, INetworkGroupInfo networkGroupInfo)
        {
            #region Get related objects

            var network = ts.GetObject<Network>(ACADDatabase, networkGroupInfo.Civil3DNetwork, OpenMode.ForRead);

            #endregion Get related objects

            // The catalog check reads every part size of every pipe part family, so it runs only
            // when the group syncs material coefficients.
            if (networkGroupInfo.SyncMaterialCoefficient)
            {
                VerifyPartListIntegrity(ts, network);
            }
            // The cast throws InvalidCastException if the group is not a NetworkGroupInfo of this
            // PM type.
            var networkInfo = (NetworkGroupInfo<PM>)networkGroupInfo;

            UniqueTypeMappingVerification(networkInfo);
            VerifyOrphanNodeMessage(ts, network);
            VerifyPipeEndDisconnectMessage(ts, network);
            PipesVerification(ts, network, networkInfo);
            // Runs last, so a subclass override sees Outputs after all the shared checks for this
            // network.
            IndividualVerify(ts, network);
        }
        
        protected virtual void IndividualVerify(Transaction ts, Network network)
        {
        }

        /// <summary>
        /// Reports each pipe end separately, so a pipe with both ends free adds two errors.
        /// </summary>
        private void VerifyPipeEndDisconnectMessage(Transaction ts, Network network)
        {
            foreach (var id in network.GetPipeIds())
            {
                var pipe = ts.GetObject<Pipe>(id, OpenMode.ForRead);
                VerifyPipeEndDisconnectMessage(pipe, pipe.StartStructureId, "start");
                VerifyPipeEndDisconnectMessage(pipe, pipe.EndStructureId, "end");
            }
        }

        private void VerifyOrphanNodeMessage(Transaction ts, Network network)
        {
            foreach (var id in network.GetStructureIds())
            {
                var node = ts.GetObject<Structure>(id, OpenMode.ForRead);
                // A structure with no connected pipes is reported; structures with one or more
                // pipes pass without any further check.
                if (node.ConnectedPipesCount == 0)
                {
                    Outputs.Add(new VerificationOutput()
                    {
                        CivilType = ModuleType,
                        VerificationTypeEnum = VerificationTypeEnum.EOrphanNode,
                        Type = VerificationOutput.Level.Error,
                        HighlightedEntity = node.ObjectId,
                        Mark = node.Name ?? "",
                        Message = node.Name + "'s is not connected to any Pipe",
                        Suggestion = "Make sure that " + node.Name + "'s is connected to at least a Pipe"
                    });
                }
            }
        }

        /// <summary>
        /// startId is whichever end structure the caller passes, start or end; startOrEnd only
        /// changes the wording of the message.
        /// </summary>
        private void VerifyPipeEndDisconnectMessage(Pipe pipe, ObjectId startId, string startOrEnd)
        {
            // ObjectId.Null means no structure is attached at this end.
            if (startId != ObjectId.Null) return;
            Outputs.Add(new VerificationOutput()
            {
                CivilType = ModuleType,
                VerificationTypeEnum = VerificationTypeEnum.EPipeDisconnect,
                Type = VerificationOutput.Level.Error,
                HighlightedEntity = pipe.ObjectId,
                Mark = pipe.Name ?? "",
                Message = pipe.Name + "'s " + startOrEnd + " node is not connected to any structure",
                Suggestion = "Make sure that " + pipe.Name + "'s " + startOrEnd + " node is connected to a structure properly"
            });
        }

        /// <summary>
        /// Checks the group's whole pipe material mapping once per network, not once per pipe, and
        /// adds whatever PipeTypeMappingVerify returns.
        /// </summary>
        private void UniqueTypeMappingVerification(NetworkGroupInfo<PM> networkGroupInfo)
        {
            var pipeTypeMappingVerification = new PipeTypeMappingVerify<PM>(networkGroupInfo.PipeMaterialMapping, ModuleType);
            Outputs.AddRange(pipeTypeMappingVerification.Verify());
        }

        private void PipesVerification(Transaction ts, Network network, NetworkGroupInfo<PM> networkGroup)
        {
            foreach (var pipeId in network.GetPipeIds())
            {
                SinglePipeVerification(ts, pipeId, networkGroup);
            }
        }
        
        protected abstract void SinglePipeVerificationWithDALSARIO(Transaction ts, PM mapInfo, Pipe pipe);

        /// <summary>
        /// Mapping checks need the part family, so they run only when every part list check on this
        /// pipe passes.
        /// </summary>
        private void SinglePipeVerification(Transaction ts, ObjectId pipeId, NetworkGroupInfo<PM> networkGroupInfo)
        {
            var pipe = ts.GetObject<Pipe>(pipeId, OpenMode.ForRead);
            var verify = VerifyPartList(ts, pipe);
            if (!verify.isOk) return;
            VerifyMappingInfo(ts, pipe, verify.partFamily, networkGroupInfo);
        }

        /// <summary>
        /// Runs three checks in order: the part family is found, the part size is found, and the
        /// pipe's size matches that part. The first failure adds one error and returns false, so a
        /// pipe never gets more than one part list error from this method. partFamily is null only
        /// when the first check fails.
        /// </summary>
        private (bool isOk, PartFamily partFamily) VerifyPartList(Transaction ts, Pipe pipe)
        {
            var partFamily = pipe.FindPartFamilyInfo(ts);
            var pipeId = pipe.ObjectId;
            if (partFamily == null)
            {
                Outputs.Add(new VerificationOutput()
                {
                    CivilType = ModuleType,
                    VerificationTypeEnum = VerificationTypeEnum.EPartFamilyNotExist,
                    Type = VerificationOutput.Level.Error,
                    HighlightedEntity = pipeId,
                    Mark = pipe.Name,
                    Message = pipe.Name + " is not assigned a recognized part family",
                    Suggestion = "Make sure that the pipe is assigned only from the catalog, or use Civil3D 2021 or above",
                });

                // A null family here also ends the pipe's checks, because VerifyMappingInfo needs
                // the family to look up the mapping.
                return (false, null);
            }

            var partSize = pipe.GetPartSize(ts);
            if (partSize == null)
            {
                Outputs.Add(new VerificationOutput()
                {
                    CivilType = ModuleType,
                    VerificationTypeEnum = VerificationTypeEnum.EPartSizeNotExist,
                    Type = VerificationOutput.Level.Error,
                    HighlightedEntity = pipeId,
                    Mark = pipe.Name ?? "",
                    Message = pipe.Name + " size, " + pipe.DimensionDescription(ts) + " is not in the part list catalog '" + partFamily.Name + "' of the network",
                    Suggestion = "Use Swap function to properly change to a part size that is available for your network, or create the part size in the catalog"
                });
                // The family is still returned, but SinglePipeVerification ignores it because isOk
                // is false.
                return (false, partFamily);
            }
            // The shape comes from the part family, so a size record that exists but whose
            // dimensions do not fit the pipe is reported here as well.
            if (!pipe.IsPipeSizeConsistentWithPart(partSize, partFamily.GetPartShape()))
            {
                Outputs.Add(new VerificationOutput()
                {
                    CivilType = ModuleType,
                    VerificationTypeEnum = VerificationTypeEnum.EPartSizeNotExist,
                    Type = VerificationOutput.Level.Error,
                    HighlightedEntity = pipeId,
                    Mark = pipe.Name ?? "",
                    Message = pipe.Name + " size is not in the part list catalog '" + partFamily.Name + "'  of the network",
                    Suggestion = "Use Swap function to properly change to a part size that is available for your network, or create the part size in the catalog"
                });
                return (false, partFamily);
            }
            return (true, partFamily);
        }

        private void VerifyMappingInfo(Transaction ts, Pipe pipe, PartFamily partFamily, NetworkGroupInfo<PM>networkGroupInfo)
        {
            #region Step 4: Verify Parameter setting is consistent with Part list
            // Looks up the mapping by the part family's entity info, not by its name, so a new
            // part list with the same name will not match, as the message below says.
            var mapInfo = networkGroupInfo.PipeMaterialMapping.FindPipeMapping(partFamily.ToEntityInfo());
            if (mapInfo == null)
            {
                Outputs.Add(new VerificationOutput()
                {
                    CivilType = ModuleType,
                    VerificationTypeEnum = VerificationTypeEnum.EPartFamilyNotExist,
                    Type = VerificationOutput.Level.Error,
                    HighlightedEntity = pipe.Id,
                    Mark = pipe.Name ?? "",
                    Message = pipe.Name + " part family, " + partFamily.Name + " has no corresponding DALSARIO pipe type mapping in Parameter. " +
                              "Note that if you new a part list, the new part list is distinct from the old one despite the same name",
                    Suggestion = $"Go to Parameter->{ModuleType} Pipe Type Mapping, and (re)define the corresponding DALSARIO pipe type mapping for {partFamily.Name}"
                });
                return;
            }

            // A mapping entry that exists but has no DALSARIO pipe type is reported and stops the
            // pipe here, as a missing entry does.
            if (string.IsNullOrEmpty(mapInfo.PipeType_DALSARIO))
            {
                var partFamilyName = partFamily.Name;
                Outputs.Add(new VerificationOutput()
                {
                    CivilType = ModuleType,
                    VerificationTypeEnum = VerificationTypeEnum.EPartFamilyNotExist,
                    Type = VerificationOutput.Level.Error,
                    HighlightedEntity = pipe.Id,
                    Mark = pipe.Name ?? "",
                    Message = "Pipe '" + pipe.Name + $"', Part family'{partFamilyName}" + "' does not have DALSARIO Pipe Category defined",
                    Suggestion = $"Please go to Parameter, at {ModuleType} Pipe Type Mapping section, select a material category " +
                                 $"type for the relevant Part Family  '{partFamilyName}'"
                });
                return;
            }

            #endregion Step 4: Verify Parameter setting is consistent with Part list

            // Reached only for a pipe whose part family, size and mapping all passed, so the
            // subclass gets a mapping with a non-empty DALSARIO pipe type.
            SinglePipeVerificationWithDALSARIO(ts, mapInfo, pipe);
        }

        private void VerifyPartListIntegrity(Transaction ts, Network network)
        {
            // Only families of the pipe domain are read, so structure families are never checked
            // for corruption.
            var partFamilies = network.GetPartFamilies(ts, DomainType.Pipe);
            var allPartFamilies = (from pf in partFamilies select pf.ObjectId).ToList();
            VerifyCatalog(ts, allPartFamilies);
        }

        private void VerifyCatalog(Transaction ts, List<ObjectId> allPartFamilies)
        {
            foreach (var pfId in allPartFamilies)
            {
                var pf = ts.GetObject<PartFamily>(pfId, OpenMode.ForRead);
                // Walks every size index from 0 to PartSizeCount - 1; a family with no sizes adds
                // nothing.
                for (int i = 0; i < pf.PartSizeCount; i++)
                {
                    VerifyCatalogIntegrity(pf, i);
                }
            }
        }

        /// <summary>
        /// Reports a size as corrupted when reading its inner or outer diameter field throws
        /// ArgumentException; the values read are thrown away.
        /// </summary>
        private void VerifyCatalogIntegrity(PartFamily partFamily, int i)
        {
            var ps = partFamily.Get(i);
            try
            {
                // Both diameters are read inside one try, so if either field fails the size gets a
                // single error.
                var _ = (double)ps.SizeDataRecord.GetDataFieldBy(PartContextType.PipeInnerDiameter).Value;
                var __ = (double)ps.SizeDataRecord.GetDataFieldBy(PartContextType.PipeOuterDiameter).Value;
            }
            catch (ArgumentException)
            {
                //The pipe networks may lose their corresponding PartList knowledge when multiple subdrawings
                //are combined. Here, we check if it has happened.
                Outputs.Add(new VerificationOutput
                {
                    CivilType = ModuleType,
                    VerificationTypeEnum = VerificationTypeEnum.EPartCatalogCorrupted,
                    Type = VerificationOutput.Level.Error,
                    Mark = "Network Catalog Part List",
                    Message = ps.Name + " is corrupted",
                    Suggestion = "Please go to Network Part List to toggle diameter/inner width/inner height values to correct it. Also ensure that the relevant Part Catalog really exists in the Pipes Catalog folder",
                });
            }
        }
    }
}
