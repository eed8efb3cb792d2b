/*
 * Returns a slope for a given line, reports whether it is available, and declares a DataChanged
 * event.
 */
namespace DALSARIO.DraNet.Data
{
    using System;
    using DALSARIO.Geometry;

    public interface ISlopeProvider
    {
        double GetSlope(LineD line);

        event EventHandler DataChanged;

        bool IsAvailable { get; }
    }
}
