/*
 * Generic contract that returns one result value for a query point.
 */
namespace DALSARIO.EW3D.EWReport
{
    public interface IGridDataProvider<TQuery, TResult>
    {
        TResult GetValue(TQuery point);
    }
}
