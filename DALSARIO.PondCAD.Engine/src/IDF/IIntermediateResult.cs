namespace DALSARIO.PondCAD.Engine.IDF
{
    /// <summary>
    /// Marks the intermediate result of a calculator (IIDFCalculator.Input), which each calculator
    /// takes back as its own output type.
    /// </summary>
    public interface IIntermediateResult
    {
    }
}
