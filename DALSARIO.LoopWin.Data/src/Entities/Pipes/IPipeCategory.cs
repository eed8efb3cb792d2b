using System.ComponentModel;
using DALSARIO.Library.Serialization;

namespace DALSARIO.LoopWin.Data.Entities.Pipes
{
    /// <summary>
    /// What a pipe is: a regular pipe, a pump or a valve, saved with the pipe.
    /// </summary>
    public interface IPipeCategory : IMESSerializable, INotifyPropertyChanged
    {
    }
}
