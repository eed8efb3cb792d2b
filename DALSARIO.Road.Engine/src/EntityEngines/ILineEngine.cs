/*
 * Line engine contracts give length and geometry, and the generic form adds neighbouring curves
 * and end points typed to pair with ICurveEngine.
 */
using DALSARIO.Geometry;
using DALSARIO.Road.Data.Entities;

namespace DALSARIO.Road.Engine.EntityEngines
{
    public interface ILineEngine
    {
        double Length { get; }
        LineD Line { get; }
    }

    public interface ILineEngine<PE, CE>: ILineEngine
    {
        CE CurveIn { get; }
        CE CurveOut { get; }
        PE FromPoint { get; }
        PE ToPoint { get; }
    }
}
