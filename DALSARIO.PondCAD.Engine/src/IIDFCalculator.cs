/*
 * Contract for the IDF calculation: settable CatchmentArea, StormDurationMinutes and Input, an
 * Analyze call returning bool, read-only results with ErrorMessage, and ResetOutput.
 */
using System;
using DALSARIO.PondCAD.Engine.IDF;

namespace DALSARIO.PondCAD.Engine
{
    public interface IIDFCalculator
    {
        bool Analyze();
        void ResetOutput();
        double EffectiveRainfallIntensity { get; }
        ARIValues ARI { get; }
        Int32 Location { get; }
        double CatchmentArea { get; set; }
        double StormDurationMinutes { get; set; }
        IIntermediateResult Input { get; set; }
        IIDFOutput Output { get; set; }
        string ErrorMessage { get; }
    }
}
