using System.Collections.Generic;
using DALSARIO.MiTS.Common.VM;
using DALSARIO.MiTS.Common.VM.Actions;
using DALSARIO.MiTS.Common.VM.BatchMove;
using DALSARIO.MiTS.Common.VM.InputModes;
using DALSARIO.MiTS.Data;
using DALSARIO.Networks.Actions;
using DALSARIO.Networks.Data;

namespace DALSARIO.MiTS
{
    /// <summary>
    /// What the Move buttons offer to move in the open MiTS project: the pipe networks, the tracing
    /// drawing and the Google Earth image, where loaded.
    /// </summary>
    public class MiTSMoveEntities : IMoveEntitiesFactory
    {
        private readonly ProjectState _state;

        public MiTSMoveEntities(ProjectState state)
        {
            _state = state;
        }

        public IEnumerable<IMoveEntity> MovableEntities()
        {
            var project = (Project)_state.CurrentProject.Data;
            yield return new NetworkMovables<DraNet.Data.Drain, DraNet.Data.INode>(project.Drainage, "Drainage");
            yield return new NetworkMovables<SewNet.Data.Entities.Sewer, SewNet.Data.Entities.Node>(project.SewNet, "Sewerage");
            yield return new NetworkMovables<LoopWin.Data.Entities.Pipe, LoopWin.Data.Entities.INode>(project.LoopWin, "Water Distribution");
            if (project.TracingData.IsLoaded)
                yield return new TracingFileMovables(project.TracingData, "Tracing");
            if (project.GearthData.IsLoaded)
                yield return new ImageFileMovables(project.GearthData, "Google Earth Image");
        }
    }

    /// <summary>
    /// A pipe network's nodes and edge points, moved as one.
    /// </summary>
    public class NetworkMovables<E, N> : BatchMoveablesAction<E, N>
        where E : class, IEdge<N>
        where N : class, INode
    {
        public NetworkMovables(INetworkContainer<E, N> network, string name) : base(network)
        {
            Name = name;
        }

        public override string Name { get; }
    }
}
