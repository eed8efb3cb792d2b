/*
 * Curve engine contracts. The base exposes tangent lengths with change notification, and the
 * generic form ties a curve to its curve point and its incoming and outgoing line engines of
 * matching types.
 */
using System.ComponentModel;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.Road.Data.Entities;

namespace DALSARIO.Road.Engine.EntityEngines
{
    public interface ICurveEngine: IMarkedEntity, INotifyPropertyChanged
    {
        double TangentLengthIn { get; }
        double TangentLengthOut { get; }
    }

    public interface ICurveEngine<PE, LE, CE> : ICurveEngine
        where PE: Point
        where LE: ILineEngine<PE, CE>
        where CE: ICurveEngine<PE, LE, CE>
    {
        PE CurvePoint { get; }
        LE LineIn { get; }
        LE LineOut { get; }
    }
}
