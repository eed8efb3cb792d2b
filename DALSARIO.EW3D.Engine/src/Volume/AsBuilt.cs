/*
 * Computes an as-built volume by passing a comparison surface, a base surface and topsoil
 * boundaries from an option object to the engine's AsBuilt calculation. Result stays null until
 * Compute has run, and Compute then wraps the engine's volume in an AsBuiltResult.
 */
using System.Collections.Generic;
using DALSARIO.CGAPINet;
using DALSARIO.EW3D.Data.Result.Volume;
using DALSARIO.EW3D.EWEngine.PolyHedronCompute;
using DALSARIO.EW3D.EWEngine.Calc;


namespace DALSARIO.EW3D.Engine.Volume
{
    public class AsBuilt: IVolumeCalculation
    {
        private readonly EWEngine.Calc.AsBuilt _asBuiltComputation;

        public AsBuilt(AsBuiltOption option)
        {
            // The engine takes the comparison surface first and the base surface second.
            _asBuiltComputation = new EWEngine.Calc.AsBuilt(option.ComparisonSurface, 
                option.BaseSurface, option.Boundaries);
        }

        public void Compute()
        {
            _asBuiltComputation.ComputeVolume();
            Result= new AsBuiltResult(_asBuiltComputation.Volume);
              
        }

        public AsBuiltResult Result { get; private set; }

        
        
    }
    public  class AsBuiltOption
    {
        public AsBuiltOption(ElementCoordinate3D baseSurface, ElementCoordinate3D comparisonSurface,
            List<AsBuiltConstructionComputation.BoundaryTopSoil> boundaryTopSoil)
        {
            BaseSurface = baseSurface;
            ComparisonSurface = comparisonSurface;
            Boundaries = boundaryTopSoil;
        }
        

        public ElementCoordinate3D BaseSurface { get; }
        public ElementCoordinate3D  ComparisonSurface { get; }

        public List<AsBuiltConstructionComputation.BoundaryTopSoil> Boundaries { get; }
    }
}
