/*
 * Checks a boundary polygon through the shared polygon shape checks and adds one rule on top: when
 * the comparison surface is anything other than "Platform", a boundary with a non-zero top soil
 * depth is an error. Changes to the comparison surface or to the top soil depth reach
 * OnMyPropertyChanged through Delegator-bound monitor properties.
 */
using DALSARIO.MiTS.Common.Data.Verification;
using DALSARIO.EW3D.Data.Entities;
using System.ComponentModel;
using DALSARIO.EW3D.Data.Operation;

namespace DALSARIO.EW3D.Engine.Verifiers
{
    public class BoundaryVerification : PolygonShapeVerification<Boundary>
    {
        public AnalysisSurfaceProvider AnalysisSurfaceProvider { get; }
        private Boundary Boundary { get; }
        public BoundaryVerification(
            AnalysisSurfaceProvider analysisSurfaceProvider,
            Boundary boundary, 
            IEntityDisplayFactory<Boundary> displayFac) : 
            base(boundary, 
                "Boundary", 
                displayFac)
        {
            AnalysisSurfaceProvider = analysisSurfaceProvider;
            Boundary = boundary;
            RaisePropertyChanged(nameof(Boundary));
            RaisePropertyChanged(nameof(AnalysisSurfaceProvider));
        }

        [Delegator(nameof(AnalysisSurfaceProvider), nameof(AnalysisSurfaceProvider.ComparisonSurface))]
        private string ComparisonSurface => AnalysisSurfaceProvider.ComparisonSurface;
        
        /// <summary>
        /// True for any non-zero depth, including a negative one; only exactly 0.0 passes.
        /// </summary>
        [Delegator(nameof(Boundary), nameof(Boundary.TopSoilDepth))]
        private bool TopSoilNotZeroMonitor => Boundary.TopSoilDepth != 0.0;

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // This handler does its own work before it calls the base, the reverse of the order
            // used by the other verifiers here.
            if (args.PropertyName == nameof(ComparisonSurface) ||
                args.PropertyName == nameof(TopSoilNotZeroMonitor))
            {
                // The old top soil output is always removed first. Switching to "Platform"
                // therefore clears the error without adding a new one. For any other surface, a
                // depth of 0.5 brings the error back and a depth of 0 does not.
                RemoveOutput(vo => vo is TopSoilVerification);
                if (AnalysisSurfaceProvider.ComparisonSurface != "Platform")
                {
                    UpdateOutput(TopSoilNotZeroMonitor, new TopSoilVerification());
                }
            }
            base.OnMyPropertyChanged(sender, args);
        }

        internal class TopSoilVerification : VerificationOutput
        {
            public TopSoilVerification() : 
            base("As-Built can't contain boundary with Top Soil", 
                VerificationOutput.Level.Error,
                null, 
                "Set top soil to 0, and can send an email to support@helpdesk.example to request for " +
                "this implementation") {}            
        }
    }
}
