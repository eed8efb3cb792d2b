/*
 * Contract for an entry in a tree of movable items, with a tri-state ShouldMove flag, child
 * entries and a DoMove that applies one offset.
 */
using DALSARIO.Geometry;
using System.Collections.ObjectModel;

namespace DALSARIO.MiTS.Common.VM.BatchMove
{
    public interface IMoveEntity
    {
        bool? ShouldMove { get; set; }
        string  Name { get; }
        ObservableCollection<IMoveEntity> SubItems { get; }
        void DoMove(PointD singleOffset);
    }
}
