/*
 * Creates a superelevation display from a curve's display entity.
 */
using DALSARIO.MiTS.Common.Data.Verification;

namespace DALSARIO.Road.Engine.Verification
{
    public interface ISuperelevationDisplayFactory
    {
        IEntityDisplay Create(IEntityDisplay curve);
    }
}
