/*
 * Exposes one inlet/outlet angle value with change notification.
 */
using System.ComponentModel;

namespace DALSARIO.Networks.Data
{
    public interface IInletOutletAngleParam : INotifyPropertyChanged
    {
        double InletOutletAngle { get; }
    }
}
