namespace DALSARIO.MiTS.Common.Data;

/// <summary>
/// A module's analysis, whose input is checked before it runs.
/// </summary>
public interface IAnalysis
{
    IVerificationResult Verify();
}
