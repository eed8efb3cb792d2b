/*
 * Builds the 3D edge geometry of a drain, and lowers it in steps when the engine output describes
 * a cascading drain. The constructor wraps the drain and its sump parameters in a DrainWrapper,
 * which the base class reads from. Setting Output rebuilds the mesh. The rebuild uses a
 * DrainSegmentFactory that tags each segment with a step number, and GetZ subtracts one Drop for
 * each step.
 */
using System.ComponentModel;

using DALSARIO.Dranet.DranetEngine.DrainInfo;
using DALSARIO.DraNet.Data.Parameters.Detailing;
using DALSARIO.Library.Mvvm;
using DALSARIO.Networks.Data;
using DALSARIO.Networks.EdgeGeometries;

namespace DALSARIO.DraNet.Data.DrainGeometries
{
    public class DrainGeometry: EdgeGeometry
    {
        public Drain Drain { get; }
        public DrainOutput Output
        {
            get => Get<DrainOutput>();
            set => Set(value);
        }

        public DrainGeometry(Drain drain, SumpParams thickness):
            base(new DrainWrapper(drain, thickness))
        {
            Drain = drain;
        }

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnMyPropertyChanged(sender, e);
            // The base handler runs first. Only a change to Output forces a mesh rebuild here.
            if (e.PropertyName == nameof(Output))
                UpdateMesh();
        }

        protected override SegmentFactory GetSegmentFactory()
        {
            return new DrainSegmentFactory(OuterEdges, Output?.EngineOutput.CascadeDrainInfo);
        }

        protected override double GetZ(Segment segment, double t)
        {
            // For example, Drop 0.2 with StepNumber 3 lowers the point by 0.6. With no Output or
            // no cascade info, the null result falls back to 0 and the base height is kept. The
            // cast expects segments made by DrainSegmentFactory.
            var decrement = Output?.EngineOutput.CascadeDrainInfo?.Drop * ((DrainSegment) segment).StepNumber ?? 0;
            return base.GetZ(segment, t) - decrement;
        }
    }
}
