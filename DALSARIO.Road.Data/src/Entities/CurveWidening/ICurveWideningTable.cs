/*
 * A serializable widening table: SetValue stores one value per width, speed and radius, and
 * GetRawData exposes three nested dictionary levels.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using System.Collections.Generic;

namespace DALSARIO.Road.Data.Entities.CurveWidening
{
    public interface ICurveWideningTable : IMESSerializable
    {
        void SetValue(double width, double speed, double radius, double value);
        Dictionary<double, Dictionary<double, Dictionary<double, double>>> GetRawData();
    }
}
