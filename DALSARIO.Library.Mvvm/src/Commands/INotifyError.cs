/*
 * Receives an exception to report.
 */
using System;

namespace DALSARIO.Library.Mvvm.Commands
{

    public interface INotifyError
    {
        void Notify(Exception e);
    }
}
