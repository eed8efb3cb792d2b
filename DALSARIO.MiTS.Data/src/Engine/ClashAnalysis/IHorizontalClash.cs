/*
 * A clash record with an Analyse step, a minimum clearance and horizontal clash details.
 */
namespace DALSARIO.MiTS.Data.Engine.ClashAnalysis
{
    public interface IHorizontalClash : IClashInfo
    {
        void Analyse();
        double MinClearance { get; }
        HorizontaClashInfo ClashInfo { get; }
    }
}
