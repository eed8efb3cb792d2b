/*
 * Detects MiTS XData id collisions in a project's drainage, sewage and water networks and can wipe
 * the XData of the affected modules. Verify checks the pipes and the nodes of each network as
 * separate lists and records at most one ProjectVerificationOutput per list, tagged with its
 * module. Clean reads those outputs, so it has to run after Verify. Before Verify, Outputs is
 * empty and Clean changes nothing.
 */
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Civil3DIntegrator.Data;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.MiTS.Common.Data.Entities;
using DALSARIO.MiTS.Data;

namespace DALSARIO.Civil3DIntegrator.Verification
{
    public class ProjectVerify
    {
        private readonly Project _project;

        public ProjectVerify(Project project)
        {
            _project = project;
            Outputs = new List<ProjectVerificationOutput>();
        }

        /// <summary>
        /// Clears the whole XData dictionary of every pipe and node in each module that has an
        /// output, not just the duplicated entries. For example, one duplicate among sewage nodes
        /// also wipes the XData on all sewers.
        /// </summary>
        public void Clean()
        {
            if (Outputs.Any(oo => oo.Type == CivilEntityType.Drainage))
            {
                CleanEntityListXData(_project.Drainage.Drains);
                CleanEntityListXData(_project.Drainage.Nodes);
            }

            if (Outputs.Any(oo => oo.Type == CivilEntityType.Sewage))
            {
                CleanEntityListXData(_project.SewNet.Sewers);
                CleanEntityListXData(_project.SewNet.Nodes);
            }

            if (Outputs.Any(oo => oo.Type == CivilEntityType.WaterRet))
            {
                CleanEntityListXData(_project.LoopWin.Pipes);
                CleanEntityListXData(_project.LoopWin.Nodes);
            }
        }

        private static void CleanEntityListXData<T>(ObservableCollectionEx<T> entityList) where T:IExData
        {
            foreach (var e in entityList)
            {
                e.XData.Clear();
            }
        }

        /// <summary>
        /// True once Verify has recorded a collision in any list.
        /// </summary>
        public bool ContainsXDataDuplicate => Outputs.Count > 0;

        public List<ProjectVerificationOutput> Outputs { get; }

        //for now it only verify the XData in DALSARIO
        public void Verify()
        {
            //MiTS XData duplication
            C3DHandleRefUniqueCheck();
        }

        private void C3DHandleRefUniqueCheck()
        {
            IndividualVerification(_project.Drainage.Drains, "Drain", CivilEntityType.Drainage);
            IndividualVerification(_project.Drainage.Nodes, "Drain Nodes", CivilEntityType.Drainage);
            IndividualVerification(_project.SewNet.Sewers, "Sewage Pipes", CivilEntityType.Sewage);
            IndividualVerification(_project.SewNet.Nodes, "Sewage Nodes", CivilEntityType.Sewage);
            IndividualVerification(_project.LoopWin.Pipes, "Water Pipes", CivilEntityType.WaterRet);
            IndividualVerification(_project.LoopWin.Nodes, "Water Nodes", CivilEntityType.WaterRet);
        }

        private void IndividualVerification<T>(ObservableCollectionEx<T> drList, string entityType, CivilEntityType entity) where T : IExData
        {
            if (!AllUnique(XDataList(drList)))
            {
                Outputs.Add(new ProjectVerificationOutput
                {
                    Type = entity,
                    Message = entityType + " contains duplicated XData"
                });
            }
        }

        /// <summary>
        /// Compares the total count with the distinct count: ids [5, 7, 5] give 3 against 2, so the
        /// result is false. An empty list gives 0 against 0, so the result is true.
        /// </summary>
        private static bool AllUnique(List<long> entityList)
        {
            return entityList.Count == entityList.Distinct().Count();
        }

        /// <summary>
        /// Collects only the EMiTS entries. Entities without that key are skipped, so they can
        /// never make a list fail.
        /// </summary>
        private static List<long> XDataList<T>(ObservableCollectionEx<T> entityList) where T : IExData
        {
            List<long> ids=new List<long>();
            foreach (var entity in entityList)
            {
                if (entity.XData.ContainsKey(OtherSoftwareType.EMiTS))
                {
                    ids.Add(entity.XData[OtherSoftwareType.EMiTS]);
                }
            }
            return ids;
        }
    }
}
