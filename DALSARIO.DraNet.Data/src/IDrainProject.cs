/*
 * Joins the drain entity collections, the project interface and a network container of drains and
 * nodes, and adds Parameters and UpdateTimeConcentration.
 */
namespace DALSARIO.DraNet.Data
{
    using DALSARIO.Library.Serialization;
    using DALSARIO.MiTS.Common.Data;
    using DALSARIO.Networks.Data;
    using DALSARIO.DraNet.Data.Parameters;

    public interface IDrainProject : IDrainEntities, IProject, INetworkContainer<Drain, INode>
    {
        Parameters.Parameters Parameters { get; }

        void UpdateTimeConcentration();
    }
}
