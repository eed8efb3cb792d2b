/*
 * Base result for one ARI and duration: observable average depth and intensity, plus an
 * ActualRainfallIntensity that each format defines.
 */
using DALSARIO.Library.Mvvm;

namespace DALSARIO.DraNet.Data.IDF
{
    public abstract class IDFOutput : ObservableObject
    {
        protected IDFOutput() { }

        public double AvgRainfallDepth { get => Get<double>(); set => Set(value); }

        public abstract double ActualRainfallIntensity { get; }

        public double AvgRainfallIntensity { get => Get<double>(); set => Set(value); }
    }
}
