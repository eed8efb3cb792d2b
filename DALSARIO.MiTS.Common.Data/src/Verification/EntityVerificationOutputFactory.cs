/*
 * Wraps verification outputs so they refer to one marked entity. The display is created once and
 * shared by every output this factory wraps.
 */
namespace DALSARIO.MiTS.Common.Data.Verification;

public class EntityVerificationOutputFactory<T> where T : IMarkedEntity
{
    public string Format { get; set; } = "{0}";

    private readonly T _entity;
    private readonly IEntityDisplay _display;

    public EntityVerificationOutputFactory(T entity, IEntityDisplayFactory<T> displayFactory)
    {
        _entity = entity;
        // The display is created here once and reused for each wrapped output.
        _display = displayFactory.Create(entity);
    }

    public IEntityVerificationOutput Wrap(IVerificationOutput output)
    {
        // Format is copied at wrap time, so changing it affects only outputs wrapped afterwards.
        return new EntityVerificationOutput(_entity, output, _display){Format = Format};
    }

}
