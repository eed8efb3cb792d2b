/*
 * Contracts for syncing one entity type: the base pushes to Civil 3D and exposes messages; the
 * derived one also pulls from Civil 3D and reports its CivilEntityType.
 */
using DALSARIO.Civil3DIntegrator.Data;
using System.Collections.Generic;

namespace DALSARIO.Civil3DIntegrator
{
    public interface ICADIndividualTypeSync
    {
        void SyncToC3D();

        /// <summary>
        ///     IMPORTANT: The list must not be null !!!
        /// </summary>
        List<VerificationOutput> GetActionMessages { get; }
    }

    public interface ICivilIndividualTypeSync : ICADIndividualTypeSync
    {
        void SyncFromC3D();

        CivilEntityType CivilType { get; }
    }
}
