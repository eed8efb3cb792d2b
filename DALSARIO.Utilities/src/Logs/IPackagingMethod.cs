using System;

namespace DALSARIO.Utilities.Logs
{
    /// <summary>
    /// A way of exporting the stored log sessions; sessions that ended before StartIncludedDate
    /// are left out.
    /// </summary>
    public interface IPackagingMethod
    {
        DateTime StartIncludedDate { get; set; }

        void Package();
    }
}
