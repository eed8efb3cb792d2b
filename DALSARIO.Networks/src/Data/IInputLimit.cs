/*
 * Input limits: minimum node spacing, minimum and maximum length, and whether lengths over the
 * limit are broken.
 */
using System.ComponentModel;

namespace DALSARIO.Networks.Data
{
    public interface IInputLimit : INotifyPropertyChanged
    {
        double MinNodeSpacing { get; }

        double MinLength { get; }

        double MaxLength { get; }

        bool BreakLengthExceedLimit { get; }
    }
}
