/*
 * Movable entries for background layers: the base class moves only when ShouldMove is explicitly
 * true and leaves the actual shift to a subclass. Tracing files shift their origin against the
 * offset, while image files shift it with the offset.
 */
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.VM.BatchMove;

namespace DALSARIO.MiTS.Common.VM.Actions
{
    public abstract class BackgroundDataMovables : SingleMoveEntity
    {
        protected IBackgroundData TracingData { get; }

        protected BackgroundDataMovables(IBackgroundData tracingData, string name)
        {
            TracingData = tracingData;
            Name = name;
        }

        public override string Name { get; }

        public override void DoMove(PointD singleOffset)
        {
            // A null ShouldMove is treated like false, so the entry does not move.
            if (ShouldMove.HasValue && ShouldMove.Value)
                MoveLogic(singleOffset);
        }

        protected abstract void MoveLogic(PointD singleOffset);
    }

    public class TracingFileMovables : BackgroundDataMovables
    {
        public TracingFileMovables(ITracingData tracingData, string name) : base(tracingData, name)
        {
        }

        protected override void MoveLogic(PointD singleOffset)
        {
            // The offset is subtracted here, the reverse of image files; with offset (2,3) an
            // origin at (10,10) becomes (8,7).
            TracingData.Origin -= singleOffset;
        }
    }

    public class ImageFileMovables : BackgroundDataMovables
    {
        public ImageFileMovables(ImageData tracingData, string name) : base(tracingData, name)
        {
        }

        protected override void MoveLogic(PointD singleOffset)
        {
            TracingData.Origin += singleOffset;
        }
    }
}
