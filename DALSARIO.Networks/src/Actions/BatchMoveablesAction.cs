/*
 * Moves the whole network by one offset: every node's position and every edge's intermediate
 * points shift by the same amount. The move runs inside a node-monitor batch nested in a
 * network-monitor batch. DoMove runs it only when the inherited ShouldMove is set to true.
 */
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.VM.Actions;
using DALSARIO.Networks.Data;
using BatchMove = DALSARIO.MiTS.Common.VM.BatchMove;

namespace DALSARIO.Networks.Actions
{
    public abstract class BatchMoveablesAction<E, N> : BatchMove.SingleMoveEntity
        where E : class, IEdge<N>
        where N : class, INode
    {
        protected INetworkContainer<E, N> Project { get; }

        public BatchMoveablesAction(INetworkContainer<E, N> project)
        {
            Project = project;
        }

        /// <summary>
        /// Nodes carry the edges' end points, so edges only need their intermediate points moved;
        /// each edge gets a new translated array.
        /// </summary>
        protected virtual void DoMoveFunction(PointD singleOffset)
        {
            // The node batch sits inside the network batch, so node changes and edge changes are
            // grouped in one outer update.
            Project.NetworkMonitor.BatchUpdate(() =>
            {
                Project.NodeMonitor.BatchUpdate(() =>
                {
                    foreach (var node in Project.NetworkNodes)
                    {
                        // Node collection fires event
                        node.Position += singleOffset;
                    }
                });

                foreach (var drain in Project.NetworkEdges)
                {
                    // Drain single property changed event occurs
                    drain.IntermediatePoints = TranslateEntitiesAction.Translate(drain.IntermediatePoints, singleOffset);
                }
            });
        }

        public override void DoMove(PointD singleOffset)
        {
            // A null ShouldMove counts the same as false, and nothing moves.
            if (!ShouldMove.HasValue || !ShouldMove.Value)
                return;

            DoMoveFunction(singleOffset);
        }
    }
}
