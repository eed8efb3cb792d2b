using DALSARIO.Library.Serialization;

namespace DALSARIO.Road.Data.Entities.Superelevation
{
    /// <summary>
    /// Represents an alignment elements that has been superelevated.
    /// This interface is required because the <see cref="Superelevation.MaxSuperelevationRate"/> differs across mediums of <c>Urban</c> roads 
    /// and <c>Rural</c> roads.
    /// </summary>
    public interface ISuperelevated : IMESSerializable
    {
        /// <summary>
        /// Gets the maximum superelevation rate for the associated project.
        /// </summary>
        double MaxSuperelevationRate { get; }

        /// <summary>
        /// Determines whether the alignment element is linked to a left-turning element.
        /// </summary>
        bool IsLeftTurning { get; }
    }

    #region Enum
    /// <summary>
    /// The different types of parameters that can be used to determine the shoulder superelevation rate.
    /// </summary>
    public enum ShoulderSuperelevationType
    {
        /// <summary>
        /// Use a fixed rate for the shoulder superelevation rate.
        /// A constant shoulder superelevation rate does not mean the carriageway takes the same superelevation rate.
        /// It meant the superelevation relative to the shoudler.
        /// </summary>
        Fixed,

        /// <summary>
        /// Makes the superelevation rate follow the cariageway. So the superelevation rate will have a smooth transition 
        /// from the carriageway's superelevation rate depending on the specific design speed.
        /// </summary>
        FollowCarriageway
    }
    #endregion
}
