/*
 * Copies design parameters field by field between the old DALSARIO.Parameters.SewNet.Design format
 * and the current Design, with one Convert overload for each direction. On load, the old object is
 * read into a Design plus an InputLimit; on save, both are written back into one old object. The
 * two overloads copy the same fields in the same order, so adding a field to one means adding it
 * to the other. Any target member not named here keeps whatever value it already had.
 */
using DALSARIO.SewNet.Data.Parameters;
using System;
using System.Xml.Serialization;

namespace DALSARIO.SewNet.Data.Compatibility
{
    /// <summary>
    /// Maps the old parameter format to the current one and back. The inlet and outlet angle lives
    /// in InputLimit rather than in Design.
    /// </summary>
    public class DesignParametersConverter
    {
        // On load
        public void Convert (DALSARIO.Parameters.SewNet.Design source, Design target, InputLimit inputLimit)
        {
            // The angle goes to inputLimit, not target, so the same InputLimit must later be
            // handed to the save overload or the angle is lost on the way back.
            inputLimit.InletOutletAngle = source.AngleInletOutlet;
            target.AverageFlowDensity = source.AverageFlowDensity;
            // Nested values are written into the existing target.ForceMain object rather than
            // replacing it, so that object must already exist; if it is null, a
            // NullReferenceException is thrown partway through and target is left partly filled.
            target.ForceMain.MaxPipeRetentionTime = source.ForceMain.MaxPipeRetentionTime;
            target.ForceMain.MaxPumpingCycle = source.ForceMain.MaxPumpingCycle;
            target.ForceMain.MaxVelocity = source.ForceMain.MaxVelocity;
            target.ForceMain.MaxWellRetentionTime = source.ForceMain.MaxWellRetentionTime;
            target.ForceMain.MinPumpingCycle = source.ForceMain.MinPumpingCycle;
            target.ForceMain.MinRemainingHead = source.ForceMain.MinRemainingHead;
            target.ForceMain.MinVelocity = source.ForceMain.MinVelocity;
            // MinEndIncrement and CheckReceivingPipe are read on load and written back on save.
            target.ForceMain.MinEndIncrement = source.ForceMain.MinEndIncrement;
            target.ForceMain.CheckReceivingPipe = source.ForceMain.CheckReceivingPipe;
            target.MaxDepth = source.MaxDepth;
            target.MaxInverseGradient = source.MaxInverseGradient;
            target.MaxSewerDepth = source.MaxSewerDepth;
            target.MaxVelocity = source.MaxVelocity;
            target.MinCover = source.MinCover;
            target.MinDepth = source.MinDepth;
            target.MinimumBackdrop = source.MinimumBackdrop;
            target.MinInverseGradient = source.MinInverseGradient;
            target.MinSewerDepth = source.MinSewerDepth;
            target.MinVelocity = source.MinVelocity;
            target.ProportionalDepth = source.ProportionalDepth;
            // The old format calls this group SewageProperties and the current one calls it
            // Sewage; only the path differs, and the three values copy across unchanged.
            target.Sewage.BulkModulus =  source.SewageProperties.BulkModulus;
            target.Sewage.SewageDensity = source.SewageProperties.SewageDensity;
            target.Sewage.Viscosity = source.SewageProperties.Viscosity;
            // No value is checked or converted anywhere in this method, so out-of-range figures
            // from the old format pass straight into Design.
            target.PartFullCircularPipeFlow = source.PartFullCircularPipeFlow;

        }


        // On save
        public void Convert (Design source, InputLimit inputLimit, DALSARIO.Parameters.SewNet.Design target)
        {
            // The angle goes back into the old format from InputLimit, mirroring the load
            // direction.
            target.AngleInletOutlet = inputLimit.InletOutletAngle;
            // From here on, the list matches the load overload line for line, with the direction
            // reversed.
            target.AverageFlowDensity = source.AverageFlowDensity;
            target.ForceMain.MaxPipeRetentionTime = source.ForceMain.MaxPipeRetentionTime;
            target.ForceMain.MaxPumpingCycle = source.ForceMain.MaxPumpingCycle;
            target.ForceMain.MaxVelocity = source.ForceMain.MaxVelocity;
            target.ForceMain.MaxWellRetentionTime = source.ForceMain.MaxWellRetentionTime;
            target.ForceMain.MinPumpingCycle = source.ForceMain.MinPumpingCycle;
            target.ForceMain.MinRemainingHead = source.ForceMain.MinRemainingHead;
            target.ForceMain.MinVelocity = source.ForceMain.MinVelocity;
            target.ForceMain.MinEndIncrement = source.ForceMain.MinEndIncrement;
            target.ForceMain.CheckReceivingPipe = source.ForceMain.CheckReceivingPipe;
            target.MaxDepth = source.MaxDepth;
            target.MaxInverseGradient = source.MaxInverseGradient;
            target.MaxSewerDepth = source.MaxSewerDepth;
            target.MaxVelocity = source.MaxVelocity;
            target.MinCover = source.MinCover;
            target.MinDepth = source.MinDepth;
            target.MinimumBackdrop = source.MinimumBackdrop;
            target.MinInverseGradient = source.MinInverseGradient;
            target.MinSewerDepth = source.MinSewerDepth;
            target.MinVelocity = source.MinVelocity;
            target.ProportionalDepth = source.ProportionalDepth;
            // Written into the existing target.SewageProperties object, which must not be null,
            // just as target.ForceMain must not be.
            target.SewageProperties.BulkModulus = source.Sewage.BulkModulus;
            target.SewageProperties.SewageDensity = source.Sewage.SewageDensity;
            target.SewageProperties.Viscosity = source.Sewage.Viscosity;
            // Nothing is returned; both overloads work only by changing the target objects passed
            // in, plus inputLimit on load.
            target.PartFullCircularPipeFlow = source.PartFullCircularPipeFlow;

        }
    }
}
