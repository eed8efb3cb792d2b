using System;

namespace DALSARIO.Civil3DIntegrator.Data.Parameters
{
    /// <summary>
    /// Members shared by drainage, sewer and water groups, so that they can be edited and reset in
    /// the same way.
    /// </summary>
    public interface INetworkGroupInfo : ICivilEntitySync
    {
        /// <summary>
        /// DALSARIO Running Network Object Name
        /// </summary>        
        string DALSARIORunningNetwork { get; set; }

        /// <summary>
        /// Object ID of the Civil 3D Data Shortcut
        /// </summary>        
        EntityC3DInfo Civil3DNetwork { get; set; }
        bool SyncMaterialCoefficient { get; set; }

        void ResetHandle();
    }
}
