/*
 * Declares lookups of design speed and road standard values by chainage, plus an event for data
 * changes.
 */
using DALSARIO.Road.Data.RoadStandards;
using System;

namespace DALSARIO.Road.Data.Entities.Vertical
{
    public interface IDesignProvider
    {
        int GetDesignSpeedAt(double chainage);

        bool ContainsChainage(double chainage);

        RoadStandards.RoadStandardValues GetDesignAt(double chainage);

        event EventHandler DataChanged;
    }
}
