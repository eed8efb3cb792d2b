using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.RenviTra.Engine
{
    /// <summary>
    /// Defines a single offset between road centreline and some objects
    /// </summary>
    public interface IRoadOffset
    {
        // Unique Id of the RoadOffset
        string ID { get; set; }
        // Value of offset - additive by default
        double Offset { get; set; }
        // Dictionary-props
        IDictionary<string, double> Properties { get;}
        // Get stored value
        double GetProperty(string key);
        // Use to store random value
        void SetProperty(string key, double value);
        // Reference to this object
        IRoadOffset Ref { get; set; }
        // Type of offset
        string Type { get; set; }
        // Get type description
        string GetTypeDescription();
        // Local offset at ch chainage
        double LocalOffset(double chainage);
        // Total offset from centreline
        double TotalOffset();
        // Additional width from sum of this offet
        double Width();
        // Check if valid offset
        bool ValidatePreAdd(IRoadOffsets collections);
    }
}
