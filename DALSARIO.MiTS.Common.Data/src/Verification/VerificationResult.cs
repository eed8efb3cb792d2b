namespace DALSARIO.MiTS.Common.Data;

/// <summary>
/// Whether an analysis's input passed its checks, and if not, why.
/// </summary>
public interface IVerificationResult
{
    bool IsSuccess { get; }

    string StatusDescription { get; }
}

public class VerificationResult : IVerificationResult
{
    public bool IsSuccess { get; set; }

    public string StatusDescription { get; set; }
}
