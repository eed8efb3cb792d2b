using System.Collections.Generic;
using DALSARIO.MiTS.Common.VM.BatchMove;

namespace DALSARIO.MiTS.Common.VM.InputModes
{
    /// <summary>
    /// responsible for providing the entities that can be moved
    /// </summary>
    public interface IMoveEntitiesFactory
    {
        /// <summary>
        /// Entities offered for a batch move. Each one's ShouldMove decides whether it actually
        /// moves.
        /// </summary>
        IEnumerable<IMoveEntity> MovableEntities();
    }
}
