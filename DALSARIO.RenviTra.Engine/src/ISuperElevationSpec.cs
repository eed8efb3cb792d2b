namespace DALSARIO.RenviTra.Engine
{
  using Superelevation;

    /// <summary>
    /// Defines superelevation specs implemented by the alignment 
    /// </summary>
    public interface ISuperElevationSpec
    {
        /// <summary>
        /// Specified  for the specification or the design standard
        /// </summary>
        double MaxSuperElevationRate { get; }

        /// <summary>
        /// Contains minimal spec for superelevation - asEstablishedBy
        /// </summary>
        SuperElevationDefinition ProposedSuperElevation { get; }

        /// <summary>
        /// Contains the definition that have been calculated seting up a valid SuperelevationPoint 
        /// </summary>
        SuperElevationDefinition SuperElevation { get; }
    }
}
