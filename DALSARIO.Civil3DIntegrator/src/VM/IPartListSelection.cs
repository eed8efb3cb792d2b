/*
 * Exposes pipe type names and a list of selected Civil 3D parts.
 */
using DALSARIO.Civil3DIntegrator.Data;
using System.Collections.Generic;

namespace DALSARIO.Civil3DIntegrator.VM
{
    public interface IPartListSelection
    {
        IEnumerable<string> PipeTypeList { get; }
        List<EntityC3DInfo> SelectedPartsList { get; }
    }
}
