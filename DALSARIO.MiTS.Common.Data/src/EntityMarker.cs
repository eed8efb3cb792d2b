/*
 * Pairs an entity type with a mark so the pair can be compared and used as a dictionary key.
 * Equality and the hash code both combine the two fields, so two markers with the same type and
 * mark hash alike.
 */
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Verification;

namespace DALSARIO.MiTS.Common.Data;

public class EntityMarker
{
    public ClashingEntity EnType; // the entity type
    public string EnMark; // the entity mark

    public EntityMarker(ClashingEntity entityType, string entityMark)
    {
        EnType = entityType;
        EnMark = entityMark;
    }

    public override bool Equals(object obj)
    {
        EntityMarker a = (EntityMarker)obj;
        return (EnType == a.EnType && EnMark == a.EnMark);
    }

    public override int GetHashCode()
    {
        return EnType.GetHashCode() ^ EnMark.GetHashCode();
    }

    public override string ToString()
    {
        return EnType.ToString() + " " + EnMark;
    }

    /// <summary>
    /// Each access builds a new instance, so compare it with Equals rather than by reference.
    /// </summary>
    public static EntityMarker Empty => new EntityMarker(ClashingEntity.Irrelevant, string.Empty);
}
