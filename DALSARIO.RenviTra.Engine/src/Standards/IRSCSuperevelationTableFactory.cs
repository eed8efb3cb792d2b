namespace DALSARIO.RenviTra.Engine.Standards
{
    using DALSARIO.Parameters.Road;

    /// <summary>
    /// Provides a method to generate table of the superelevation transition lengths
    /// </summary>
    public interface IRSCSuperevelationTableFactory
    {
        /// <summary>
        /// Gets the lookup the superelevation table
        /// </summary>
        /// <param name="superETableStandards">Superelevation table parameters</param>
        /// <returns></returns>
        ISuperevelationTable Table(SuperETableStandards superETableStandards);

        /// <summary>
        /// Get maximum relative grade
        /// </summary>
        /// <param name="speed"></param>
        /// <returns></returns>
        double GetMaxRelativeGradients(int speed);
    }
}
