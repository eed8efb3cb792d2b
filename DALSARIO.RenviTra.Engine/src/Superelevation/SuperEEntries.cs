using System;

namespace DALSARIO.RenviTra.Engine.Superelevation
{
    /// <summary>
    /// Type of entries
    /// </summary>
    public enum SuperEEntries
    {
        /// <summary>
        /// Carriage
        /// </summary>
        CarriageWay = 0,
        /// <summary>
        /// Shoulder
        /// </summary>
        Shoulder
    }
}
